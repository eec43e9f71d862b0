/*
 * A road piece with left and right branches: it reports the end point of the branch UseRight
 * selects and is placed by moving its origin onto the previous piece's end point.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using UnityEngine;

    public class RoadFork : MonoBehaviour, ICarTrack
    {
        public RoadPart Left;
        public RoadPart Right;
        public ICarTrack Next;
        public bool UseRight = true;
        public RoadPart CurrentRoadPart { get { return UseRight ? Right : Left; } }

        public Transform GetEndPoint()
        {
            return CurrentRoadPart.GetEndPoint();
        }

        public void SetNext(ICarTrack next)
        {
            Next = next;
        }

        public void AppendTo(ICarTrack previous)
        {
            transform.position = previous.GetEndPoint().position;
        }
    }
}
