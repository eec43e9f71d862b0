/*
 * On tap, plays the tap sound and loads the instructions scene of the inherited _game, read from
 * the Scenes field "<GAME>_INSTRUCTIONS".
 */
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents
{
    public class InstructionsButton : TapAudioButton, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            PelriroNavigation.LoadInstructionsScene(_game);
        }
    }
}
