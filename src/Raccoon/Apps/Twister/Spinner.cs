/*
 * Turns its object about z by RotationSpeed degrees every frame, so the speed follows the frame
 * rate.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Twister
{
        public class Spinner : MonoBehaviour
        {
                public float RotationSpeed = 1f;

                protected void Update()
                {
                        transform.Rotate(Vector3.forward * RotationSpeed);
                }
        }

}
