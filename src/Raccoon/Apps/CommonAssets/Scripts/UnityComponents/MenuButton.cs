/*
 * On tap, plays the tap sound and loads the game's menu scene, which first stops the background
 * music.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents
{
    public class MenuButton : TapAudioButton, IPointerClickHandler
    {
        [SerializeField] private bool _showConfirmDialog = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            // By default a confirm dialog comes first, and any answer other than its localised No
            // goes on to load.
            if (_showConfirmDialog)
            {
                PelriroNavigation.LoadMenuSceneWithConfirmDialog(_game);
            }
            else
            {
                PelriroNavigation.LoadMenuScene(_game);
            }
        }
    }
}
