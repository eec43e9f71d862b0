/*
 * A straight road piece, placed by moving its origin onto the previous piece's end point; it
 * exposes its own EndPoint for the piece that follows.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using UnityEngine;

    [SelectionBase]
    public class RoadPart : MonoBehaviour, ICarTrack
    {
        public Transform CameraPosition;
        public Transform EndPoint;
        private ICarTrack nextPart;
        public Transform FollowObject;

        public Transform GetEndPoint()
        {
            return EndPoint;
        }

        public void AppendTo(ICarTrack previous)
        {
            transform.position = previous.GetEndPoint().position;
        }
    }
}
