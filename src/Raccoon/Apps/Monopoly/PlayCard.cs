/*
 * Base behaviour for game cards: Start plays the turn sound and, when a SwipeRemove component is
 * present, subscribes OnRemove to its removal event. Click asks that component to remove the card,
 * and OnRemove hides the card, hands the turn on and then fires OnCardRemoved. Subclasses override
 * these hooks to change sound, text handling or what removal leads to.
 */
using JalvaNor.Platypus.Localisation;
using JalvaNor.Raccoon.Apps.Instructions;
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly {
    public class PlayCard : MonoBehaviour {
        public SimpleCallback OnCardRemoved;
        public LocalisableTMProUGUI Title;
        public LocalisableTMProUGUI Text;
        public Image Background;
        [SerializeField] private Image IconImage;

        protected SwipeRemove _swipeRemove;
        private readonly string MonopolyDingbats = "<font=\"MonopolyDingbats SDF\">A</font>";

        protected virtual void Start() {
            AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - card turn");
            _swipeRemove = GetComponent<SwipeRemove>();
            if(_swipeRemove) {
                _swipeRemove._onRemoved += OnRemove;
            }
        }
        public virtual void OnVisible() { }
        public virtual void Click() {
            if(_swipeRemove != null) {
                _swipeRemove.RandomRemove();
            }
        }

        public virtual void UpdateTextAndTitle(string title, string text) {
            Title.SetKey(title);
            string localized = LanguageManager.Instance.GetLocalisedString(text);
            // Each € in the localised text becomes the dingbat-font tag in MonopolyDingbats, so
            // "50€" becomes "50" followed by that tag, and the result goes to SetKey.
            string parsed = localized.Contains("€") ? localized.Replace("€", MonopolyDingbats) : localized;
            Text.SetKey(parsed);
        }
        public virtual void UpdateImage(Sprite frontImage, Sprite backImage = null) {
            // A null front image leaves the current icon in place.
            if(IconImage != null && frontImage != null) {
                IconImage.sprite = frontImage;
            }
        }

        //Hide playcard, have app manager continue to next player
        public virtual void OnRemove() {
            gameObject.SetActive(false);

            // The next player starts before OnCardRemoved listeners run.
            AppManager.Singleton.NextPlayerStarts();
            if(OnCardRemoved != null) {
                OnCardRemoved();
            }
        }
    }
}
