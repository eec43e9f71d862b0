/*
 * Drives one big button: it drops in with a sound, then nudges itself every few seconds until
 * pressed. Each press toggles between the button face (its first child) and a localized text.
 * Showing the text picks one of fifteen action keys: key 0 adds a card count and key 14 starts a
 * five-second timer. _stopCountdown holds the one handler that undoes the timer's layout change,
 * and it runs on the next press or when the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaNor.Platypus.Util;
using JalvaNor.Raccoon.Apps.Instructions;
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
public class UnoGame : MonoBehaviour
{
        [SerializeField]
        private Transform _direction;

        /// <summary>
        /// Points from the second child of _direction to the first. The drop and nudge tweens bring
        /// the button in along it from behind.
        /// </summary>
        private Vector3 _directionVector;
        private const float IdleAnimationDelay = 3;
        private const float IdleAnimationScale = .05f;

        [SerializeField]
        private Button _bigButt;

        [SerializeField]
        private LocalisableTMProUGUI _buttText;
        private const string LocaleKey = "uno.game.action.";
        private const string TimeUpKey = "uno.game.timeup";
        
        private const int RandomCardRange = 7;
        /// <summary>
        /// Key 00 takes a card-count argument and gets a .plural variant for counts above 1.
        /// </summary>
        private const int LocaleDrawCardKey = 0;
        private const int LocaleTimerKey = 14;
        private const int LocaleActionRange = 15; //must be LocaleTimerKey + 1

        


        private Coroutine _idleRoutine;
        private Coroutine _timerRoutine;


        [SerializeField]
        private Image _timerImage;
        private const float StartTime = 5;

        private RectTransform _timerRect;
        /// <summary>
        /// Applied to the text when a countdown starts and undone in CancelCountdown, so these two
        /// must stay paired.
        /// </summary>
        private readonly Vector3 _timerTextPositionIncrement =  Vector3.up * 40;
        private readonly Vector2 _timerTextSizeDecrement =  Vector2.up * 160;

        private System.Action _stopCountdown;
        private GameObject TimerObject => _timerImage.transform.parent.gameObject;


        private Vector2 _initButtPos;

        private void Awake()
        {
                // This is the text's RectTransform, which the countdown moves and resizes.
                _timerRect = _buttText.GetComponent<RectTransform>();
        }
        private void Start()
        {
                TimerObject.SetActive(false);

                //separated in case of need..
                _directionVector = _direction.GetChild(0).position - _direction.GetChild(1).position;

                StartCoroutine(PlayButtonDropAnimation());
        }

        private IEnumerator PlayButtonDropAnimation()
        {
                _bigButt.interactable = false;
                AudioManager.Instance.PlayAudioFromResource("Sounds/Uno/uno_shove_in");
                iTween.ScaleFrom(_bigButt.gameObject, Vector3.one * 2, .5f);
                // Slides in from 20 direction lengths back over 0.25 s while scaling down from
                // double size over 0.5 s.
                iTween.MoveFrom(_bigButt.gameObject, iTween.Hash("time", .25f,
                        "position", _bigButt.transform.position - _directionVector * 20,
                        "easetype", iTween.EaseType.linear));

                yield return new WaitForSeconds(.25f);
                PlayButtonAnimation();

                yield return new WaitForSeconds(1);
                // Recorded after the intro. PressButton snaps back here because a MoveFrom tween
                // can still be running when the button is pressed.
                _initButtPos = _bigButt.transform.position;
                StartIdleAnimation();
                // The button can't be pressed before this point, so _idleRoutine and _initButtPos
                // are always set by the time PressButton runs.
                _bigButt.interactable = true;
        }

        private void StartIdleAnimation()
        {
                _idleRoutine = StartCoroutine(PlayIdleAnimation(IdleAnimationDelay));
        }
        private IEnumerator PlayIdleAnimation(float delay)
        {
                yield return new WaitForSeconds(delay);
                while (true)
                {
                        PlayButtonAnimation();
                        AudioManager.Instance.PlayAudioFromResource("Sounds/Uno/big_button_idle");
                        yield return new WaitForSeconds(delay);
                }
        }

        private void PlayButtonAnimation()
        {
                iTween.PunchScale(_bigButt.gameObject, Vector3.one * IdleAnimationScale, 1f);
                iTween.MoveFrom(_bigButt.gameObject, _bigButt.transform.position - (_directionVector / 10), .5f);
        }

        public void PressButton()
        {
                // Every press stops the idle loop; it restarts only when a press hides the text
                // again.
                StopCoroutine(_idleRoutine);
                _stopCountdown?.Invoke(); //in case the button is pressed again.. can't touch yourself silly.. 
                _bigButt.transform.position = _initButtPos;

                AudioManager.Instance.PlayAudioFromResource("Sounds/Uno/big_button_tap");
                PlayButtonAnimation();
                iTween.PunchScale(_buttText.gameObject, Vector3.one * IdleAnimationScale, 1f);

                // The face copies the text's state before the text flips, so exactly one of them
                // is shown; a visible text gets hidden and the face returns.
                _bigButt.transform.GetChild(0).gameObject.SetActive(_buttText.gameObject.activeSelf);
                _buttText.gameObject.SetActive(!_buttText.gameObject.activeSelf);
                if (_buttText.gameObject.activeSelf)
                {
                        // Random.Range(0, 15) gives 0 to 14, written with two digits, so 7 becomes
                        // uno.game.action.07.
                        var key = Random.Range(0, LocaleActionRange);
                        _buttText.SetKey(LocaleKey  + key.ToString("00"));
                        if (key == LocaleTimerKey)
                        {
                                StartTimer();
                        } else if (key == LocaleDrawCardKey)
                        {
                                // Gives a count from 1 to 6. With 3, the key becomes
                                // uno.game.action.00.plural and the argument is "3".
                                var rand = Random.Range(1, RandomCardRange);
                                _buttText.SetArgs(new [] {rand.ToString()});
                                if (rand > 1)
                                {
                                        _buttText.SetKey(_buttText.GetKey() + ".plural");
                                }
                        }
                }
                else
                {
                        StartIdleAnimation();
                }
        }

        public void  StartTimer()
        {
                _timerRoutine = StartCoroutine(Countdown(StartTime));
        }

        private IEnumerator Countdown(float time)
        {
                TimerObject.SetActive(true);

                iTween.PunchScale(TimerObject, Vector3.one * .25f, .5f);
                _timerImage.fillAmount = 1;
                _timerRect.position += _timerTextPositionIncrement;
                _timerRect.sizeDelta -= _timerTextSizeDecrement;
                // Added once per countdown and removed by CancelCountdown, so invoking
                // _stopCountdown undoes the layout change exactly once.
                _stopCountdown += CancelCountdown;
                
                yield return new WaitForSeconds(1.25f);
                AudioManager.Instance.PlayAudioFromResource("Sounds/Uno/5_seconds_countdown");

                float _fillMax = time;

                // The fill falls linearly from 1: with 5 s total and 2.5 s gone it is 0.5.
                while (time > 0)
                {
                        time -= Time.deltaTime;
                        _timerImage.fillAmount = time / _fillMax;
                        yield return null;
                }
                
                // Restores the text layout and hides the timer before the time-up text is set.
                _stopCountdown?.Invoke();
                _buttText.SetKey(TimeUpKey);
        }

        private void CancelCountdown()
        {
                _timerRect.position -= _timerTextPositionIncrement;
                _timerRect.sizeDelta += _timerTextSizeDecrement;
                TimerObject.SetActive(false);
                StopCoroutine(_timerRoutine);
                _stopCountdown -= CancelCountdown;
        }

}
