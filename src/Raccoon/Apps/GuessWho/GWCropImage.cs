/*
 * A movable crop image that keeps its transform in a CropData record. If no record was assigned,
 * Start builds a default one from the current transform. SaveData copies the live position,
 * rotation and x scale back into the record.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho {

    public class GWCropImage : GWMoveable {

        public CropData _data;
        private float _currentRotation = 0f;
        private Vector3 _oldTouch;
        private Vector3 _offset = Vector3.zero;

        public float _minimumScale = 0.2f;

        private float _previousTwoFingerDistance = -1f;

        // Methods
        private void Start() {

            if (_data == null) {
                _data = new CropData {
                    decorationName = "durr",
                    position = transform.position,
                    scale = transform.localScale.x,
                    rotation = transform.localRotation
                };
            }
                

        }

       public void SaveData() {
            _data.position = transform.position;
            // Only x is stored, so scale is treated as uniform.
            _data.scale = transform.localScale.x;
            _data.rotation = transform.localRotation;
        }
    }
}
