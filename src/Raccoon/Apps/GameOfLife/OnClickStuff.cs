/*
 * On each click, finds an EditPlayer in the scene and calls NameFieldTapped so the name
 * placeholder is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class OnClickStuff: MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("tapped");
            FindObjectOfType<EditPlayer>().NameFieldTapped();
        }
    }
}
