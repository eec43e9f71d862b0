/*
 * Rotates the object about the view axis. In the editor, the arrow keys turn it at 60 degrees per
 * second and R resets it; on a device, a two-finger twist turns it.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class EditPictureRotation : MonoBehaviour
    {
        /// <summary>
        /// True only when the previous frame counted as touching, so the first frame of a new
        /// two-finger touch only records a direction and the object does not jump.
        /// </summary>
        private bool previousAvailable;

        private Vector2 previousTouchDirection = Vector2.zero;

        // Update is called once per frame
		void Update () 
		{
			bool touching = false;
			
			if (Application.isEditor)
			{
				touching = true;
				if (Input.GetKey(KeyCode.RightArrow))
				{
					transform.Rotate(Vector3.back, 60.0f * Time.deltaTime);
				}
				else if (Input.GetKey(KeyCode.LeftArrow))
				{
					transform.Rotate(Vector3.back, -60.0f * Time.deltaTime);
				}
				else if (Input.GetKey(KeyCode.R))
				{
					transform.localRotation = Quaternion.identity;
				}
			}
			else
			{
				if (Input.touchCount == 2)
				{
					touching = true;
					//Calculate the negative angle difference from the previous finger movement
					Touch touch0 = Input.GetTouch(0);
					Touch touch1 = Input.GetTouch(1);

					Vector2 newTouchDirection = (touch1.position - touch0.position).normalized;
					if (previousAvailable)
					{
						if (touching)
						{
							//If its available, and we are still "touching, add the rotation
							float rotationDifference = Vector2.SignedAngle(previousTouchDirection, newTouchDirection);
							
							Debug.Log(newTouchDirection + "::::" + previousTouchDirection + "::::" + rotationDifference);
							
							// SignedAngle is positive for a counterclockwise turn, for example 90
							// when the finger line goes from (1,0) to (0,1); rotating by its
							// negative about back turns the object the same way as the fingers.
							transform.Rotate(Vector3.back, -rotationDifference);
						}
					}

					previousTouchDirection = newTouchDirection;
				}
				
			}

			previousAvailable = touching;
		}
    }
}
