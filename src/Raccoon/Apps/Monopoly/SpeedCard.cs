/*
 * A timed speed-round card: RoundTime sets the round length and resets the elapsed time, and each
 * Update advances it, fills the progress slider and loops a countdown sound. When time runs out, a
 * single end step stops the countdown, plays the stop sound, swaps icon and text and enables
 * Twitch; only then may the card be swiped away. OnEnable resets this state for reuse, and the
 * static last elapsed time lets a card resume where the previous one stopped.
 */
using UnityEngine;
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly {
    public class SpeedCard : PlayCard {
        [SerializeField] private GameObject _endText;
        [SerializeField] private Slider _progress;
        [SerializeField] public Image _iconStart;
        [SerializeField] public Sprite _iconEnd;

        /// <summary>
        /// Static, so shared by every SpeedCard and kept after a card is destroyed.
        /// </summary>
        private static float _lastTimePassed = 0;

        private float _time = 0;
        private float _timePassed = 0;

        private bool _progressDoneCalled = false;

        private Twitch _twitch;

        private Sprite _startIcon;

        AudioSource _countdownAudio = null;

        void Awake() {
            // The starting sprite is saved so OnEnable can restore it after the end step swapped
            // it.
            _startIcon = _iconStart.sprite;
        }

        void OnEnable() {
            _timePassed = 0;
            Text.gameObject.SetActive(true);
            _endText.gameObject.SetActive(false);
            _iconStart.sprite = _startIcon;
            _progressDoneCalled = false;
            _twitch = GetComponent<Twitch>();
        }

        public override void OnVisible() {
            base.OnVisible();
            _timePassed = 0;

            AudioManager.Instance.PlayAudioFromResource("Sounds/GAME - display speedround card");
        }

        public void OnDestroy() {
            if(_countdownAudio != null) {
                AudioManager.Instance.StopAudio(_countdownAudio);
            }
        }

        protected void Update() {
            // With RoundTime 30, after 15 seconds the slider shows 0.5; with _time left at 0 the
            // end step runs on the first Update.
            if(_timePassed < _time) {
                _progress.value = _timePassed / _time;
            }
            else if(!_progressDoneCalled) {
                if(_countdownAudio != null) {
                    AudioManager.Instance.StopAudio(_countdownAudio);
                    _countdownAudio = null;
                }
                AudioManager.Instance.PlayAudioFromResource("Sounds/GAME SPEEDROUND - stop");
                _iconStart.sprite = _iconEnd;
                Text.gameObject.SetActive(false);
                _endText.gameObject.SetActive(true);
                // The flag limits the end step to one run until OnEnable clears it.
                _progressDoneCalled = true;
                _twitch.enabled = true;
                _twitch.Reset();
            }
            if(!_progressDoneCalled) {
                if(_countdownAudio == null) {
                    _countdownAudio = AudioManager.Instance.PlayAudioFromResource("Sounds/GAME SPEEDROUND - countdown");
                    _countdownAudio.loop = true;
                }
                _timePassed += Time.deltaTime;
                _lastTimePassed = _timePassed;
                _twitch.enabled = false;
            }
            // Removal stays blocked until the round has ended.
            _swipeRemove._canRemove = _progressDoneCalled;
        }

        public float RoundTime {
            get {
                return _time;
            }

            set {
                _timePassed = 0;
                _time = value;
            }
        }

        public void SetTimeToLastTimePast() {
            _timePassed = _lastTimePassed;
        }
    }
}
