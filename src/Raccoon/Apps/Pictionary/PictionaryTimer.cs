/*
 * Drives the countdown slider for a Pictionary mission. PictionaryGame calls SetSliderValues and
 * then ShowTimer, which slides the panel in and pulses a start button. Pressing it runs Countdown
 * and rewires the button to PictionaryGame.StopMission. Countdown lowers the slider each frame,
 * ticks on each whole second and turns red with rising ticks in the last quarter. When it runs
 * out, TimeElapsed swaps the mission card for the time-up screen. CancelCountdown and HideTimer
 * stop it and slide it out to the right.
 */
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#pragma warning disable 649
#pragma warning restore 0108

namespace JalvaNor.Raccoon.Apps.Pictionary
{
    using Random = UnityEngine.Random;

    public class PictionaryTimer : MonoBehaviour {
        [SerializeField] private PictionaryGame _gameScript;
        [SerializeField] private Slider _slider;
        [SerializeField] private TextMeshProUGUI _sliderTimerText;
        /// <summary>
        /// True while Countdown runs; StartTimer ignores presses while it is set.
        /// </summary>
        private bool _countingDown;

        private static readonly Color Green = new Color(0.69f, 0.79f, 0.32f);
        private static readonly Color Red = new Color(0.92f, 0.29f, 0.29f);

        /// <summary>
        /// Every action gets 60 s except Time, which gets 45 s (see GetMaxValue).
        /// </summary>
        private const float DefaultActionTime = 60f;
        private const float LimitedActionTime = 45f;

        /// <summary>
        /// Captured in Awake, before Start slides the panel away, so ShowTimer can return it to its
        /// scene position.
        /// </summary>
        private Vector3 _originalPosition;

        [SerializeField] private Button _buttonStart;
        [SerializeField] private Sprite _spriteCancel;
        [SerializeField] private Sprite _spriteStart;
        private Image _sliderFill;
        private AudioSource _audioSource;
        private enum ButtonState
        {
            StartTimer,
            StopMission
        }
        private const string LocaleTimeUpKey = "pictionary.game.stop";

        [SerializeField]
        private LocalisableTMProUGUI _timeUpText;
        /// <summary>
        /// PictionaryGame.StopMission sets this text to its own key before calling TimeElapsed.
        /// </summary>
        public LocalisableTMProUGUI TimeUpText => _timeUpText;
        public bool CountingDown => _countingDown;

        private void Awake()
        {
            _originalPosition = transform.position;
            _sliderFill = _slider.fillRect.GetComponent<Image>();
            _audioSource = GetComponent<AudioSource>();
        }

        void Start()
        {
            HideTimer();
        }

        public void ShowTimer()
        {
            ChangeTimerButton(ButtonState.StartTimer);
            _sliderFill.color = Green;
            iTween.MoveTo(gameObject, _originalPosition, 1);
            StartIdle();
        }

        private void StartIdle()
        {
            StartCoroutine(Idle());
        }

        private IEnumerator Idle()
        {
            // Waits 3 s, then pulses the start button and chimes every 4 s until coroutines on
            // this component are stopped.
            yield return new WaitForSeconds(3);
            while (true)
            {
                iTween.PunchScale(_buttonStart.gameObject,Vector3.one,2);
                AudioManager.Instance.PlayAudioFromResource("Sounds/Pictionary/xylophone_happy_2");
                yield return new WaitForSeconds(4);
            }
        }

        private void StopIdle()
        {
            StopCoroutine(Idle());
        }

        public void HideTimer()
        {
            // Moves to x = Screen.width at the current height over one second, which puts the
            // panel off to the right.
            iTween.MoveTo(gameObject, new Vector3(Screen.width, transform.position.y, 0), 1);
        }

        public void StartTimer()
        {
            // A second start while counting is ignored.
            if (_countingDown)
                return;
            StopIdle();
            StartCountdown();
            // From here the same button ends the mission through PictionaryGame.StopMission.
            ChangeTimerButton(ButtonState.StopMission);
            AudioManager.Instance.PlayAudioFromResource("Sounds/Pictionary/xylophone_happy");
        }

        public void TimeElapsed()
        {
            HideTimer();
            _gameScript.MissionGameObject.SetActive(false);
            _gameScript.TimeUpGameObject.SetActive(true);
            iTween.ScaleFrom(_gameScript.TimeUpGameObject, iTween.Hash("scale", Vector3.one * 1.15f, "time", 0.35f, "easeType", iTween.EaseType.easeOutBounce));
            AudioManager.Instance.PlayAudioFromResource("Sounds/Pictionary/pictonary_times_up");
        }

        public void StartCountdown()
        {
            _countingDown = true;
            // StopAllCoroutines also ends the Idle pulse loop, so only the countdown keeps
            // running.
            StopAllCoroutines();
            StartCoroutine(Countdown());
        }

        public void SetSliderValues(PictionaryGame.ActionType actionType)
        {
            // For Time this sets maximum and value to 45 and shows "45s".
            var maxValue = GetMaxValue(actionType);
            _slider.maxValue = maxValue;
            _slider.value = maxValue;
            _sliderTimerText.text = maxValue + "s";
        }

        /// <summary>
        /// Counts down from the slider maximum each frame. Until a quarter of the time is left, it
        /// plays the start clip whenever the rounded second changes. At that point it swaps to the
        /// warning clip at volume 0.5. After that, each new second turns the fill red, raises pitch
        /// by 0.1 and volume by 0.0625, then plays. With 60 s the warning starts at 15 s. On the
        /// frame it switches, no tick plays.
        /// </summary>
        private IEnumerator Countdown()
        {
            _countingDown = true;
            var timer = _slider.maxValue;
            var warning = false;
            var prevTimerValue = _slider.value;

            _audioSource.clip = AudioManager.Instance.GetAudioClipFromResource("Sounds/Pictionary/start_countdown");
            _audioSource.pitch = 1f;
            _audioSource.volume = 0.75f;
            
            // The loop exits only once the timer drops below zero, so a round lasts slightly more
            // than the maximum.
            while (timer >= 0)
            {
                timer -= Time.deltaTime;
                // Rounding makes the slider step in whole seconds; a timer of 44.6 shows 45.
                _slider.value = Mathf.Round(timer);
                _sliderTimerText.text = _slider.value.ToString("0") + "s";

                if (warning && Mathf.Round(timer) != (float)Math.Round(prevTimerValue))
                {
                    _sliderFill.color = Red;
                    _audioSource.pitch += 0.1f;
                    _audioSource.volume += 0.0625f;
                    _audioSource.Play();
                }
                else if (!warning)
                {
                    if (timer <= _slider.maxValue / 4f)
                    {
                        _audioSource.clip = AudioManager.Instance.GetAudioClipFromResource("Sounds/Pictionary/xylophone_happy_2");
                        _audioSource.volume = 0.5f;
                        warning = true;
                    }
                    else if (Mathf.Round(timer) != (float)Math.Round(prevTimerValue))
                    {
                        _audioSource.Play();
                    }
                }

                prevTimerValue = timer;
                // One step per frame, resumed after rendering.
                yield return new WaitForEndOfFrame();
            }
            _countingDown = false;
            _timeUpText.SetKey(LocaleTimeUpKey);
            TimeElapsed();
        }

        private float GetMaxValue(PictionaryGame.ActionType actionType)
        {
            switch(actionType)
            {
                case PictionaryGame.ActionType.Time:
                    return LimitedActionTime;
                default:
                    return DefaultActionTime;
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it leaves a
        /// placeholder slider and a "-" label.
        /// </summary>
        private void Reset()
        {
            _slider.maxValue = 1;
            _slider.value = 1;
            _sliderTimerText.text = "-";
        }

        /// <summary>
        /// Stopping all coroutines prevents Countdown from reaching TimeElapsed; the caller decides
        /// what is shown next.
        /// </summary>
        public void CancelCountdown()
        {
            _countingDown = false;
            StopAllCoroutines();
            HideTimer();
        }

        private void ChangeTimerButton(ButtonState state)
        {
            // Clearing first keeps one runtime listener on the button; without it each ShowTimer
            // would stack another StartTimer call. Listeners set in the inspector are not removed
            // by this.
            _buttonStart.onClick.RemoveAllListeners();
            _buttonStart.image.sprite = state == ButtonState.StartTimer ? _spriteStart : _spriteCancel;
            switch (state)
            {
                case ButtonState.StartTimer:
                    _buttonStart.onClick.AddListener(StartTimer);
                    break;
                case ButtonState.StopMission:
                    _buttonStart.onClick.AddListener(_gameScript.StopMission);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }
    }
}
