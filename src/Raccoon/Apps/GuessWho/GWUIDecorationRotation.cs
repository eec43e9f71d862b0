/*
 * Receives pointer down and up events through handlers with empty bodies, so presses on the object
 * change nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class GWUIDecorationRotation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
