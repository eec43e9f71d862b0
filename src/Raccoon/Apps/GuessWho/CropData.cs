/*
 * Holds a crop's name, position, rotation and one uniform scale, defaulting to 0.75.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    public class CropData {
        
        public string decorationName;
        public Vector3 position = Vector3.zero;
        public float scale = 0.75f;
        public Quaternion rotation = Quaternion.identity;

    }
}
