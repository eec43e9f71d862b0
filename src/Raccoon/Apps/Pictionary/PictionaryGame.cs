/*
 * Runs the Pictionary spinner: a tap picks a random action, rotates the pointer onto that action's
 * sector over two seconds and ticks a sound each time the pointer sweeps one sector. After 2.3
 * seconds it shows the mission card and hands the action to PictionaryTimer. _spinning blocks a
 * second spin until the card appears. _spinRoutine holds the endless tick loop so ShowMission can
 * stop it. StopMission and SpinAgain end a round early and reset for the next spin;
 * PictionaryTimer's button and the time-up screen call them.
 */
using Boo.Lang;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
#pragma warning disable 0067

namespace JalvaNor.Raccoon.Apps.Pictionary
{
    public class PictionaryGame : MonoBehaviour
    {
        /// <summary>
        /// The action of the current spin, set on tap and read by ShowMission to size the timer
        /// slider.
        /// </summary>
        private ActionType _actionType;

        [Header("Scene References")]
        [SerializeField]
        private PictionaryMissonPanel _missionView;
        [SerializeField]
        private GameObject _timeUp;
        [SerializeField]
        private Transform _pointer;
        [SerializeField]
        private GameObject _wheel;
        [SerializeField]
        private PictionaryTimer _timer;

        /// <summary>
        /// The action index is appended as two digits, so index 3 gives
        /// "pictionary.game.action.03".
        /// </summary>
        private const string LocaleActionKey = "pictionary.game.action.";
        private const int LocaleActionRange = 5;
        /// <summary>
        /// Degrees per wheel sector (360 / 36 = 10 sectors); SpinSound also uses it as the sweep
        /// between two ticks.
        /// </summary>
        private const float AngleSeperations = 36;
        private const string LocaleTimeStopKey = "pictionary.game.again";

        /// <summary>
        /// PictionaryTimer.TimeElapsed uses these to swap the mission card for the time-up screen.
        /// </summary>
        public GameObject MissionGameObject => _missionView.gameObject;
        public GameObject TimeUpGameObject => _timeUp.gameObject;

        /// <summary>
        /// True from a tap until ShowMission runs; taps in between only wobble the wheel.
        /// </summary>
        private bool _spinning;
        private float _prevRot;
        /// <summary>
        /// Handle of the SpinSound loop, which never ends by itself; ShowMission stops it through
        /// this.
        /// </summary>
        private Coroutine _spinRoutine;

        /// <summary>
        /// A pool of sources lets tick sounds overlap while the pointer moves fast.
        /// </summary>
        private List<AudioSource> _audioSources = new List<AudioSource>();

        // Use this for initialization
        void Start () {

            // Ten sources are added to this GameObject; all of them share the same tick clip set
            // below.
            for (int i = 0; i < 10; i++)
            {
                _audioSources.Add(gameObject.AddComponent<AudioSource>());
            }
            var clip = AudioManager.Instance.GetAudioClipFromResource("Sounds/Pictionary/1A_20090_pitch");
            for (var index = 0; index < _audioSources.Count; index++)
            {
                _audioSources[index].clip = clip;
                _audioSources[index].volume = 1;
            }
        }

        /// <summary>
        /// Manual stopping of a spin
        /// </summary>
        public void StopMission()
        {
            // The countdown is cancelled first so its coroutine can't reach TimeElapsed a second
            // time. The time-up text is then switched to the "again" key before the shared time-up
            // presentation runs.
            _timer.CancelCountdown();
            _timer.TimeUpText.SetKey(LocaleTimeStopKey);
            _timer.TimeElapsed();
            _timeUp.gameObject.SetActive(true);
        }

        public void OnSpinnerTapped()
        {
            // A tap during a spin gives a short scale pulse and starts nothing new.
            if (_spinning)
            {
                iTween.ScaleFrom(_wheel, Vector3.one * 1.005f, 0.05f);
                return;
            }

            _spinning = true;

            // The upper bound is exclusive, so this gives 0 to 4 and covers every ActionType
            // value. LocaleActionRange has to track the enum size.
            var randomActionIndex = UnityEngine.Random.Range(0, LocaleActionRange);
            // Stored for ShowMission's timer setup; the same index also picks the sector, the card
            // and the locale key.
            _actionType = (ActionType)randomActionIndex;
            SpinTo((ActionType)randomActionIndex, 2);
            // The card appears 2.3 s after the tap, 0.3 s after the 2 s rotation passed to SpinTo
            // ends.
            StartCoroutine(ShowMission((ActionType)randomActionIndex, LocaleActionKey + randomActionIndex.ToString("00"), 2.3f));

            iTween.ScaleFrom(_wheel, iTween.Hash("scale", Vector3.one * 0.99f, "time", 0.25f, "easeType", iTween.EaseType.easeOutCirc));
        }

        private IEnumerator ShowMission(ActionType type, string localeKey, float delay)
        {
            yield return new WaitForSeconds(delay);

            _missionView.gameObject.SetActive(true);
            _spinning = false;
            _missionView.ShowMission(type, localeKey);
            _timer.SetSliderValues(_actionType);
            _timer.ShowTimer();
            // Ends the tick loop started in SpinTo now that the pointer has stopped.
            StopCoroutine(_spinRoutine);
            AudioManager.Instance.PlayAudioFromResource("Sounds/Pictionary/pictionary_popup");
            iTween.ScaleFrom(_missionView.gameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.75f, "easeType", iTween.EaseType.easeOutQuart));
        }

        /// <summary>
        /// Rotates the pointer to a random spot inside the action's sector plus three full turns,
        /// and starts the tick sounds that follow it.
        /// </summary>
        public void SpinTo(ActionType type, float time)
        {
            var subtractAngle = UnityEngine.Random.Range(0, AngleSeperations);
            var randomAngleSign = UnityEngine.Random.value > 0.5f ? 0 : 180f; // randomize between clockwise spin and counterclockwise spin

            // For UpsideDown (1), a subtracted 10 and a sign of 0, this gives 2*36 - 10 + 1080 =
            // 1142, and the pointer turns to z = -1142. The random part keeps the stop inside
            // 36..72; the 180 term moves it half a turn, which is five sectors.
            var wantedAngleOffset = Vector3.forward * ((int)type + 1) * AngleSeperations - Vector3.forward * subtractAngle - Vector3.forward * randomAngleSign
                                  + Vector3.forward * 360f * 3; // 3 full rotations, 0 being the OptionRotation

            iTween.RotateTo(_pointer.gameObject, iTween.Hash("rotation", -wantedAngleOffset, "islocal", true, "time", time, "easeType", iTween.EaseType.easeOutSine));
            _spinRoutine = StartCoroutine(SpinSound());
        }


        /// <summary>
        /// Compares the pointer's current up vector with the one at the last tick. Once the
        /// unsigned angle reaches 36 degrees, it plays the first idle pooled source with a random
        /// volume (0.8–1) and pitch (0.85–1.15). It loops until stopped.
        /// </summary>
        private IEnumerator SpinSound()
        {
            foreach (var s in _audioSources)
            {
                s.pitch = 1;
            }
            var diff = 0f;
            var lastTickUp = (Vector2)_pointer.up;
            while (true)
            { 
                diff = Vector2.Angle(lastTickUp, _pointer.up);
                if (diff >= AngleSeperations)
                {
                    lastTickUp = _pointer.up;

                    AudioSource next = null;
                    foreach (var audioSource in _audioSources)
                    {
                        if (audioSource.isPlaying)
                        {
                            continue;
                        }
                        next = audioSource;
                        break;
                    }

                    // If all ten sources are still playing, this tick is skipped.
                    if (next != null)
                    {
                        next.volume = UnityEngine.Random.Range(0.8f, 1f);
                        next.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
                        next.Play();
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Clears the time-up screen and slides the timer away; _spinning was already reset in
        /// ShowMission, so the wheel takes taps again.
        /// </summary>
        public void SpinAgain()
        {
            _timeUp.gameObject.SetActive(false);
            _timer.HideTimer();
        }

        /// <summary>
        /// Order matters: random indices are cast to this enum, PictionaryMissonPanel indexes its
        /// sprites by it, and SpinTo maps it to sector (value + 1) * 36.
        /// </summary>
        public enum ActionType
        {
            Time,
            UpsideDown,
            EyesClosed,
            OppositeHand,
            DrawInSmallArea
        }
    }
}
