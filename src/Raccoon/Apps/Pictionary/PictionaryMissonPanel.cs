/*
 * Fills the mission card for a spun action: the icon comes from a sprite array indexed by the
 * action, both labels get the same locale key, and the card fades in.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Pictionary
{
    using Instructions;

    using UnityEngine.UI;

    public class PictionaryMissonPanel : MonoBehaviour {
        [Header("scene references")]
        [SerializeField]
        private LocalisableTMProUGUI _topLabel;
        [SerializeField]
        private LocalisableTMProUGUI _bottomLabel;
        [SerializeField]
        private Image _actionIcon;
        [Header("project references")]
        [SerializeField]
        private Sprite[] _challengeSprites;
        
        public void ShowMission(PictionaryGame.ActionType type, string actionKey)
        {
            SetImage(type);
            _topLabel.SetKey(actionKey);
            _bottomLabel.SetKey(actionKey);
            iTween.FadeTo(gameObject, 1, 0.5f);
        }

        private void SetImage(PictionaryGame.ActionType action)
        {
            // The sprite array must follow ActionType order; an action past the array's end
            // throws.
            _actionIcon.sprite = _challengeSprites[(int) action];
        }
    }
}
