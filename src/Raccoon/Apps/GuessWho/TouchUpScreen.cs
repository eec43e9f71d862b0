/*
 * Handles pointer release on this object and drops any release that is not a single click or whose
 * selected object is in ignoredItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    public class TouchUpScreen : MonoBehaviour, IPointerUpHandler {
        public DecoratePictureScreen decoratePictureScreen;

        public List<GameObject> disableTouchItems = new List<GameObject>();
        public List<GameObject> ignoredItems = new List<GameObject>();
        public List<GameObject> deleteItems = new List<GameObject>();

        public void OnPointerUp(PointerEventData eventData) {

            if(eventData.clickCount != 1) {
                return;
            }
            // selectedObject is the EventSystem's current selection and may be null, in which case
            // the ignore list is not checked.
            GameObject go = eventData.selectedObject;
            if(go != null) {
                foreach(GameObject ignoredItem in ignoredItems) {
                    if(ignoredItem == go) {
                        return;
                    }
                }
            }
        }
    }
}
