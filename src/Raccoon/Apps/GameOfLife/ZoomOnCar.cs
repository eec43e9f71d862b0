/*
 * On ZoomIn, cross-fades the animator to a zoomed camera state and slides the object left by
 * Distance over MoveTime seconds.
 */
using System.Collections;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class ZoomOnCar : MonoBehaviour
    {
        public Animator anim;
        public float Distance = 1f;
        public float MoveTime = 1f;

        public void ZoomIn()
        {
            anim.CrossFade("Base Layer.Camera_zoomed", MoveTime);
            StartCoroutine(ZoomInRoutine());
        }

        IEnumerator ZoomInRoutine()
        {
            Vector3 startPos = transform.position;
            Vector3 endPos = startPos + Vector3.left * Distance;

            for(float progress = 0; progress <= 1; progress += Time.deltaTime / MoveTime)
            {
                transform.position = Vector3.Lerp(startPos, endPos, progress);
                yield return null;
            }

            // The final assignment lands exactly on endPos, since the last loop step can stop
            // short of a progress of 1.
            transform.position = endPos;
        }
    }
}
