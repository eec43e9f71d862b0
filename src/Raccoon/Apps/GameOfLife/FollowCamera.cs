/*
 * Holds the camera at its starting offset from Target, easing toward that spot each late frame
 * while IsTracking is on.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class FollowCamera : MonoBehaviour
    {
        public Transform Target;
        [Range(0.0f, 0.9f)]
        public float Delay;

        public bool IsTracking;

        private Vector3 Offset;

        protected void Start()
        {
            Offset = transform.position - Target.position;
        }

        protected void LateUpdate()
        {
            if (!IsTracking)
                return;

            Vector3 targetPos = Target.position + Offset;

            // Delay is the share of the current position that is kept: 0 snaps to the target, and
            // 0.9 moves only a tenth of the way each frame.
            targetPos = Vector3.Lerp(targetPos, transform.position, Delay);

            transform.position = targetPos;
        }
    }
}
