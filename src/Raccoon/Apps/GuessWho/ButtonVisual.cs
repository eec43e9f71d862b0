/*
 * Gives a Button a press effect by shrinking it to 90 percent while held. Start wraps the button
 * in a new RectTransform that takes over its place, anchors, pivot, size and scale in the parent,
 * then centres the button inside it. Scaling the button afterwards changes only its look, not the
 * layout around it. Presses on a non-interactable button leave the scale alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    [RequireComponent(typeof(Button))]
    public class ButtonVisual : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public const float DownScale = 0.9f;
        
        Vector3 originalScale = default;
        Vector2 centerAnchor = Vector2.one / 2;

        Button _button = null;
        
        private void Start()
        {
            //Create a parent transform so that we can scale visually
            RectTransform parent = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
            RectTransform thisRectTransform = GetComponent<RectTransform>();

            parent.SetParent(thisRectTransform.parent);
            // Copying the sibling index keeps the wrapper at the button's old place in the
            // parent's child order.
            parent.SetSiblingIndex(thisRectTransform.GetSiblingIndex());

            parent.anchorMin = thisRectTransform.anchorMin;
            parent.anchorMax = thisRectTransform.anchorMax;
            parent.pivot = thisRectTransform.pivot;
            
            parent.position = thisRectTransform.position;
            parent.localScale = thisRectTransform.localScale;
            parent.sizeDelta = thisRectTransform.sizeDelta;
            
            //Reset properties, so that it mirrors its parents
            thisRectTransform.anchorMin = centerAnchor;
            thisRectTransform.anchorMax = centerAnchor;
            // Centred anchors and pivot plus a zero anchored position put the button in the middle
            // of the wrapper.
            thisRectTransform.pivot = centerAnchor;

            thisRectTransform.SetParent(parent);
            thisRectTransform.anchoredPosition = Vector2.zero;

            
            //Set original scale, so we can restore it afterwards
            originalScale = transform.localScale;
            
            _button = GetComponent<Button>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if( _button != null && _button.interactable == false )
            {
                return;
            }
            
            // Scales from the value recorded in Start, so a scale of 1 becomes 0.9 and repeated
            // presses never compound.
            transform.localScale = originalScale * DownScale;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if( _button != null && _button.interactable == false)
            {
                return;
            }
            
            transform.localScale = originalScale;
        }
    }
}
