/*
 * Drags the picture with a single pointer. Each frame it reads the mouse (in the editor only) or a
 * lone touch, and moves the object by the screen-space change since the previous frame. It only
 * moves once input has been seen on two frames in a row, so the first frame of a press sets a
 * baseline instead of jumping.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho {

    [RequireComponent(typeof(EditPicture))]
    public class EditPictureTranslation : MonoBehaviour {

        // Variables
        private Vector2 previousScreenPosition = Vector3.zero;
        private bool previousAvailable = false;
        private float canvasScale;

        // Methods
        private void Awake () {
        }

        private void Start () {
            canvasScale = GetComponentInParent<Canvas>().transform.localScale.x;
        }

        private void Update () {

            bool inputAvailable = false;
            Vector2 screenPosition = Vector2.zero;

            if (Application.isEditor && Input.GetMouseButton(0)) {
                inputAvailable = true;
                screenPosition = Input.mousePosition;
            }
            else if (Input.touchCount == 1) { 

                inputAvailable = true;
                screenPosition = Input.GetTouch(0).position;
            }

            if (previousAvailable) {
                if (inputAvailable) {
                    Vector2 posDiff = screenPosition - previousScreenPosition;

                    // A touch moving from (100,200) to (110,195) translates the object by
                    // (10,-5,0) in world space.
                    transform.Translate(posDiff, Space.World);

                }
            }

            if (inputAvailable) { 
                previousScreenPosition = screenPosition;
            }

            previousAvailable = inputAvailable;

        }

    }

}
