/*
 * On tap, plays the tap sound, shows the loading screen and starts loading the game's start scene.
 */
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents
{
    public class StartButton : TapAudioButton, IPointerClickHandler
    {
        /// <summary>
        /// A non-empty value is loaded by name as it stands, with no first-run check; when it is
        /// empty, Uno with ShowFirstRunscreen true loads "uno_firstrun".
        /// </summary>
        [SerializeField] private string _alternativeGameScene;

        public void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // An empty _alternativeGameScene falls back to the game's first-run or "<game>_game" scene.
            PelriroNavigation.LoadFirstRunOrGameScene(_game, _alternativeGameScene);
        }
    }
}
