using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Base of items that are dragged around with the pointer. The item keeps the offset from the
    /// pointer at which it was picked up, and keeps its z while dragged.
    /// </summary>
    public class GWMoveable : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        private SpriteRenderer _spriteRenderer;
        private Vector3 _dragOffset;

        /// <summary>
        /// Fetched on first use, because subclasses declare their own Awake and Start.
        /// </summary>
        public SpriteRenderer SpriteRenderer
        {
            get { return _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>()); }
        }

        /// <summary>
        /// The local z of the item; a higher z lies in front, as in
        /// GWDecorationManager.ReorderDecorations.
        /// </summary>
        public float ZPos
        {
            get { return transform.localPosition.z; }
            set
            {
                Vector3 position = transform.localPosition;
                position.z = value;
                transform.localPosition = position;
            }
        }

        private Vector3 PointerToWorld(PointerEventData eventData)
        {
            return Camera.main.ScreenToWorldPoint(eventData.position);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragOffset = transform.position - PointerToWorld(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 position = PointerToWorld(eventData) + _dragOffset;
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
