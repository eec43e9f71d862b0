using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    /// <summary>
    /// Sits on a card prefab and forwards a tap on the card to the game, which removes the open
    /// card. GamePlayManager sets _game when it spawns the card.
    /// </summary>
    public class UIItemCardMessageBundler : MonoBehaviour, IPointerClickHandler
    {
        public GamePlayManager _game;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_game)
                _game.CardClick();
        }
    }
}
