/*
 * A card that only adds its own sound when shown, on top of the base card behaviour.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly {
    public class FreeParkingCard : PlayCard {
        public override void OnVisible() {
            base.OnVisible();
            AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - display free parking card");
        }
    }
}
