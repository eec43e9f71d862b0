/*
 * Acts as a UI trash bin for decorations. A pointer entering it swaps in the open sprite and tints
 * the decoration being held. Leaving restores the closed sprite and a white tint. Dropping a
 * dragged GWDecoration on it asks GWDecorationManager to delete that decoration.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho {

    public class GWBin : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler {

        // Singleton
        public static GWBin Instance;

        // Ref
        private GWDecorationManager _manager;
        public Sprite _openSprite;
        public Sprite _closedSprite;

        // Variable
        public Color _colorDelete = new Color(1f, 1f, 1f, 0.9f);


        // Methods
        private void Awake() {
            // Static access point; the bin that awakens last replaces any earlier one.
            Instance = this;

            _manager = GWDecorationManager.Instance;
        }

        private void OpenBin() {
            GetComponent<Image>().sprite = _openSprite;
        }

        private void CloseBin() {
            GetComponent<Image>().sprite = _closedSprite;
        }

        private void SetActiveDecorationColor(Color color) {
            // Tints only while a decoration is held, because IsActive is true only between its
            // pointer down and pointer up.
            if (GWDecoration.CurrentActiveDecoration != null && GWDecoration.CurrentActiveDecoration.IsActive) {
                GWDecoration.CurrentActiveDecoration.SpriteRenderer.color = color;
            }
        }


        public void OnPointerEnter(PointerEventData eventData) {
            OpenBin();
            SetActiveDecorationColor(_colorDelete);
        }


        public void OnPointerExit(PointerEventData eventData) {
            CloseBin();
            SetActiveDecorationColor(Color.white);
        }

        void IDropHandler.OnDrop(PointerEventData eventData) {

            // Drops of objects without a GWDecoration component are ignored.
            if (eventData.pointerDrag.GetComponent<GWDecoration>() != null) {
                GWDecorationManager.Instance.DeleteDecoration(eventData.pointerDrag.GetComponent<GWDecoration>());
            }
        }

    }
}
