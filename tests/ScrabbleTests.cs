/*
 * Tests the ScrabbleGame cycle: a countdown, then a listed word on four cards for a time within
 * TimerRange, then the cards hide and the countdown starts again. Build creates the host inactive
 * and assigns the public fields and four cards, each with a front and a back
 * LetterCombinationView, then activates it. "show" and "hide" are Animator triggers that no
 * transition consumes here. UntilTrigger therefore polls them with GetBool and resets them itself.
 * Word joins the four front faces.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Scrabble;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScrabbleTests
{
    private ScrabbleGame _game;
    private Animator _animator;

    /// <summary> The scrabble_game scene: four cards (a front and a back letter each), the countdown and the timer bar; the word lists from Resources unless given. </summary>
    private void Build(string words = null, int seed = 1)
    {
        TestHost.Fresh(seed);
        var host = new GameObject("Scrabble");
        // Inactive until all four cards are in CardViews, so the game wakes with its full setup.
        host.SetActive(false);
        _game = host.AddComponent<ScrabbleGame>();
        _animator = _game.WordAnimator = host.AddComponent<Animator>();
        _game.TimerProgress = TestHost.Make<Image>();
        _game.CountdownView = new GameObject("Countdown").AddComponent<RectTransform>();
        _game.CountdownText = TestHost.Make<TextMeshProUGUI>();
        // A word list given as text, e.g. "CAT\nDOG", replaces the Resources list.
        _game.Words = words == null ? Resources.Load<TextAsset>("Scrabble/Words") : new TextAsset(words);
        _game.Letters = Resources.Load<TextAsset>("Scrabble/Letters");
        // Each word stays up between 2 and 4 seconds, which the "hide" checks allow for with a
        // small margin.
        _game.TimerRange = new Vector2(2, 4);
        for (var i = 0; i < 4; i++)
        {
            var card = TestHost.Make<CardView>();
            TestHost.Make<LetterCombinationView>("Front").transform.SetParent(card.transform);
            var back = TestHost.Make<LetterCombinationView>("Back");
            // Marks the back view; Face tells the two apart by this flag.
            back.Front = false;
            back.transform.SetParent(card.transform);
            _game.CardViews.Add(card);
        }
        host.SetActive(true);
    }

    private string Face(int card, bool front)
    {
        // The true argument includes inactive children, so a hidden face can still be read.
        return _game.CardViews[card].GetComponentsInChildren<LetterCombinationView>(true).First(v => v.Front == front).GetComponent<TextMeshPro>().text;
    }

    /// <summary>
    /// Empty faces add nothing, so a three-letter word gives a three-character Word.
    /// </summary>
    private string Word { get { return string.Concat(Enumerable.Range(0, 4).Select(i => Face(i, true))); } }

    /// <summary> Runs until the trigger is set and returns the seconds since <paramref name="since"/>; the trigger is reset as a transition would consume it. </summary>
    private float UntilTrigger(string trigger, float since)
    {
        Assert.True(EngineHost.RunUntil(() => _animator.GetBool(trigger), 5f));
        // Cleared so the next wait needs a fresh trigger and does not return at once.
        _animator.ResetTrigger(Animator.StringToHash(trigger));
        return Time.time - since;
    }

    [Fact]
    public void AfterTheCountdownAListedWordShowsOnTheCardsForATimeWithinTheRangeThenHidesAndCountsDownAgain()
    {
        Build(null, 2);
        var words = _game.Words.text.Split('\n');
        // Each line of the Letters list maps its first character, a letter, to its second, the
        // letter's back face.
        var backs = _game.Letters.text.Split('\n').ToDictionary(l => l[0], l => l[1].ToString());
        EngineHost.Run(1.5f);
        Assert.True(_game.CountdownView.gameObject.activeSelf);
        Assert.Equal("3", _game.CountdownText.text);
        Assert.True(TestHost.Playing("klok_01"));
        string previous = null;
        var hidden = 0f;
        var spare = false;
        for (var round = 0; round < 3; round++)
        {
            // Each word appears 4 s after the previous hide, or after the start in the first
            // round.
            Assert.InRange(UntilTrigger("show", hidden), 3.98f, 4.04f);
            var shown = Time.time;
            Assert.False(_game.CountdownView.gameObject.activeSelf);
            Assert.True(TestHost.Playing("4_cards"));
            var word = Word;
            // With seed 2, at least one of the three words is shorter than four letters, and its
            // spare cards show empty backs.
            spare |= word.Length < 4;
            Assert.Contains(word, words);
            Assert.NotEqual(previous, word);
            previous = word;
            for (var i = 0; i < 4; i++)
                Assert.Equal(i < word.Length ? backs[word[i]] : "", Face(i, false));
            EngineHost.Run(1f);
            // After 1 s of a 2 to 4 s display, the bar is between a quarter and a half full.
            Assert.InRange(_game.TimerProgress.fillAmount, 0.2f, 0.6f);

            Assert.InRange(UntilTrigger("hide", shown), 2f, 4.02f);
            hidden = Time.time;
            Assert.Equal(0f, _game.TimerProgress.fillAmount);
            Assert.True(_game.CountdownView.gameObject.activeSelf);
            // The cards-out sound follows the hide within a quarter second.
            Assert.True(EngineHost.RunUntil(() => TestHost.Playing("4_cards_out"), 0.25f));
        }
        Assert.True(spare);
    }

    [Fact]
    public void ForceNewWordDoesNothingInTheCountdownHidesTheShownWordAtOnceAndTheNextOneGetsItsFullTime()
    {
        Build();
        var button = TestHost.Make<Button>();
        button.onClick.AddListener(_game.ForceNewWord);
        EngineHost.Run(1.5f);
        // A tap at 1.5 s, during the countdown, sets no "hide" and does not delay the show at 4 s.
        TestHost.Tap(button);
        Assert.False(_animator.GetBool("hide"));
        Assert.InRange(UntilTrigger("show", 0), 3.98f, 4.04f);
        var first = Word;
        EngineHost.Run(0.5f);
        // 0.5 s into the shown word, a tap hides it at once and resets the bar and the countdown.
        TestHost.Tap(button);
        Assert.True(_animator.GetBool("hide"));
        _animator.ResetTrigger(Animator.StringToHash("hide"));
        Assert.Equal(0f, _game.TimerProgress.fillAmount);
        Assert.True(_game.CountdownView.gameObject.activeSelf);

        var forced = Time.time;
        Assert.InRange(UntilTrigger("show", forced), 3.98f, 4.04f);
        Assert.False(_animator.GetBool("hide"));
        Assert.NotEqual(first, Word);
        forced = Time.time;
        // The forced word gets a full 2 to 4 s display.
        Assert.InRange(UntilTrigger("hide", forced), 2f, 4.02f);
    }

    [Fact]
    public void TheSameWordNeverShowsTwiceInARow()
    {
        // With only two words, every round has to alternate between them.
        Build("CAT\nDOG");
        string previous = null;
        for (var round = 0; round < 6; round++)
        {
            UntilTrigger("show", 0);
            Assert.NotEqual(previous, Word);
            previous = Word;
            UntilTrigger("hide", 0);
        }
    }
}
