/*
 * An auction card that cannot be swiped away, plays its own sound when shown and passes its text
 * key through unchanged. Removing it clears the last bidding player and opens the bidding scene
 * instead of passing the turn.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly {
    public class DealCard : PlayCard {
        protected override void Start() {
            base.Start();
            // base.Start has to run first, since it fetches _swipeRemove.
            _swipeRemove._canSwipeRemove = false;
        }
        public override void OnVisible() {
            base.OnVisible();
            AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - display auction card");
        }

        public override void UpdateTextAndTitle(string title, string text) {
            Title.SetKey(title);
            // Unlike the base, the key is set as given, with no localisation or € replacement.
            Text.SetKey(text);
        }
        public override void OnRemove() {
            gameObject.SetActive(false);

            AppManager.Singleton.LastBidPlayer = null;

            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("monopoly_gameBiddingScreen");
            
            if(OnCardRemoved != null) {
                OnCardRemoved();
            }
        }
    }
}
