/*
 * While dragged, the object's position follows the pointer on each drag event; the begin and end
 * handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class GWUIDecorationTranslation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // Screen coordinates are used directly as the world position, which lines up on a
            // screen-space overlay canvas.
            transform.position = eventData.position;
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            
        }
    }
}
