/*
 * Runs an endless word round. Start loads the word and letter lists from text assets, then
 * Countdown ticks down. GenerateWord picks a word and gives each card the letter pair for its
 * letter. Show animates the cards in and starts Timer, which fills a progress bar over a random
 * time within TimerRange. Hide animates them out and starts the next Countdown. _timerCoroutine is
 * non-null only while a word is shown, and ForceNewWord depends on that.
 */
using JalvaNor.Platypus.Navigation;
using JalvaNor.Platypus.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Jalvanor.Thylacine.Commons.Managers;

#pragma warning disable 0649

namespace JalvaNor.Raccoon.Apps.Scrabble
{
    public class ScrabbleGame : MonoBehaviour
    {
        [Header("Animators")]
        public Animator WordAnimator;

        [Header("Views")]
        public Image TimerProgress;
        public RectTransform CountdownView;
        public TextMeshProUGUI CountdownText;

        [Header("Data")]
        public TextAsset Words;
        public TextAsset Letters;

        /// <summary>
        /// Compared in GenerateWord so the same word never comes twice in a row.
        /// </summary>
        private string _previousWord;
        private Coroutine _timerCoroutine;

        /// <summary>
        /// x is the shortest and y the longest time a word stays shown; the default (1, 1) gives
        /// one second.
        /// </summary>
        public Vector2 TimerRange = Vector2.one;
        public float CountdownTimer = 3f;

        public List<CardView> CardViews = new List<CardView>();
        private List<string> _words = new List<string>();
        private List<string> _letters = new List<string>();

        void Start()
        {
            ProcessWordTextAsset();
            ProcessLetterCombinations();
            StartCoroutine(Countdown(CountdownTimer));

        }

        void ProcessWordTextAsset()
        {
            // Split on '\n' keeps any '\r' and yields an empty entry after a trailing newline.
            _words.AddRange(Words.text.Split('\n'));
        }

        void ProcessLetterCombinations()
        {
            _letters.AddRange(Letters.text.Split('\n'));
        }

        /// <summary>
        /// Numbers don't precisely match, but since this isn't gameplay nor state w/e it's not so important.
        /// </summary>
        IEnumerator Countdown(float time)
        {
            // Starting at 0 makes the first visible second click.
            var prevCeil = 0;
            CountdownView.gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            while (time > 0)
            {
                time -= Time.deltaTime;
                var ceilToInt = Mathf.CeilToInt(time);
                var text = ceilToInt.ToString();


                // With 3 s, this clicks at 3, 2 and 1; at 0 no click plays and the text is
                // blanked.
                if (ceilToInt > 0 && prevCeil != ceilToInt)
                {
                    AudioManager.Instance.PlayAudioFromResource("Sounds/Scrabble/klok_01");
                }

                prevCeil = ceilToInt;
                CountdownText.text = ceilToInt <= 0 ? string.Empty : text;
                yield return null;
            }
            CountdownView.gameObject.SetActive(false);
            GenerateWord();
            Show();
        }

        private void GenerateWord()
        {
            string word = null;
            // Draws via GetRandom until a word is non-null and differs from _previousWord.
            do
            {
                word = _words.GetRandom();
            } while (word == null || word.Equals(_previousWord));
            _previousWord = word;
            
            for (int i = 0; i < CardViews.Count; i++)
            {
                if (word.Length > i)
                {
                    // Card i gets the first letter entry whose first char equals word[i]; for
                    // "CAT" the first three cards get the entries starting with C, A and T, and
                    // later cards are blanked. If no entry matches, Find returns null and the
                    // constructor throws FormatException.
                    CardViews[i].SetLetterCombination(new LetterCombination(_letters.Find(s => s[0].Equals(word[i]))));
                }
                else
                {
                    CardViews[i].SetLetterCombination(null);
                }
            }
        }

        private void Show()
        {
            WordAnimator.SetTrigger("show");
            // The show time is drawn from TimerRange.x to TimerRange.y for each word.
            _timerCoroutine = StartCoroutine(Timer(Random.Range(TimerRange.x, TimerRange.y)));
            AudioManager.Instance.PlayAudioFromResource("Sounds/Scrabble/4_cards");
        }

        IEnumerator Timer(float time)
        {
            var passedTime = 0f;
            while (passedTime < time)
            {
                passedTime += Time.deltaTime;
                TimerProgress.fillAmount = passedTime/time;
                yield return null;
            }
            TimerProgress.fillAmount = 1f;
            // Cleared before Hide so Hide doesn't stop the coroutine it is being called from.
            _timerCoroutine = null;
            Hide();
        }

        private void Hide()
        {
            // Reached through ForceNewWord, this stops the running Timer early.
            if (_timerCoroutine != null)
            {
                StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
            }
            WordAnimator.SetTrigger("hide");
            TimerProgress.fillAmount = 0f;
            StartCoroutine(Countdown(CountdownTimer));
            // Invoke looks the method up by name, so renaming DelaySound silences the out sound,
            // which plays 0.2 s after the hide trigger.
            Invoke("DelaySound", 0.2f);
        }

        void DelaySound()
        {
            AudioManager.Instance.PlayAudioFromResource("Sounds/Scrabble/4_cards_out");
        }
        public void ForceNewWord()
        {
            // Only a shown word can be cut short; during the countdown one is already on its way.
            if (_timerCoroutine != null)
                Hide();
        }
    }
}
