/*
 * Tests the Pictionary wheel, mission panel, countdown timer and swipe. Make<T> builds each
 * component on an inactive object and sets its fields before activating it, so Awake sees them;
 * TwisterTests reuses Make and Sprites. Build seeds UnityEngine.Random so a spin lands on a fixed
 * challenge, wires the spin button to OnSpinnerTapped, and runs one frame. Segment turns the
 * pointer's angle back into a segment index, and the tests check it against the challenge icon
 * shown. Time moves only through EngineHost.Run and Step.
 */
using System;
using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using JalvaNor.Raccoon.Apps.Pictionary;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PictionaryTests
{
    /// <summary>
    /// Indexed like the challenge sprites, so entry n is the top text expected when icon n is
    /// shown.
    /// </summary>
    static readonly string[] Challenges = { "Beat the clock: only 45 seconds", "Draw upside down", "Draw with your eyes closed", "Draw with your other hand", "Draw in a small area" };

    PictionaryGame _game;
    PictionaryTimer _timer;
    PictionaryMissonPanel _panel;
    GameObject _timeUp;
    Transform _pointer;
    Sprite[] _icons;
    Image _icon, _fill;
    LocalisableTMProUGUI _top, _timeUpText;
    Slider _slider;
    TextMeshProUGUI _secs;
    Button _spin, _timerButton;
    /// <summary>
    /// The timer's resting position. It is off at x 1080 while no mission is shown and comes back
    /// here with one.
    /// </summary>
    readonly Vector3 _home = new Vector3(100, 50, 0);

    /// <summary> A component on its own object, its serialized fields set before Awake as the scene loader does. </summary>
    internal static T Make<T>(params object[] fields) where T : Component
    {
        var g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        var c = g.AddComponent<T>();
        // Arguments come in name/value pairs, so fields[i] is a field name and fields[i + 1] its
        // value.
        for (int i = 0; i < fields.Length; i += 2) c.Set((string)fields[i], fields[i + 1]);
        g.SetActive(true);
        return c;
    }

    internal static Sprite[] Sprites(int n)
    {
        // Each sprite is a separate object, so Array.IndexOf by reference identifies the
        // challenge.
        return Enumerable.Range(0, n).Select(i => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero)).ToArray();
    }

    /// <summary> The game scene: wheel with pointer, mission panel (hidden), timer panel, time-up view (hidden), spin button. </summary>
    void Build(int seed)
    {
        TestHost.Fresh(seed);
        _icons = Sprites(5);
        _panel = Make<PictionaryMissonPanel>("_topLabel", _top = TestHost.Make<LocalisableTMProUGUI>(), "_bottomLabel", TestHost.Make<LocalisableTMProUGUI>(),
            "_actionIcon", _icon = TestHost.Make<Image>(), "_challengeSprites", _icons);
        // Hidden only after it has woken with its fields set; the spin shows it again.
        _panel.gameObject.SetActive(false);
        _timeUp = new GameObject("timeUp");
        _timeUp.SetActive(false);
        _slider = TestHost.Make<Slider>();
        _slider.fillRect = (RectTransform)(_fill = TestHost.Make<Image>()).transform;
        _timerButton = TestHost.Make<Image>().gameObject.AddComponent<Button>();
        // The timer is made after the game because it needs _gameScript; the game's _timer is
        // filled in afterwards.
        _game = Make<PictionaryGame>("_missionView", _panel, "_timeUp", _timeUp, "_pointer", _pointer = new GameObject("pointer").transform, "_wheel", new GameObject("wheel"));
        var g = new GameObject("timer");
        g.SetActive(false);
        g.transform.position = _home;
        // Added before PictionaryTimer, so the AudioSource already exists when the timer wakes on
        // SetActive(true).
        g.AddComponent<AudioSource>();
        _timer = g.AddComponent<PictionaryTimer>().Set("_gameScript", _game).Set("_slider", _slider).Set("_sliderTimerText", _secs = TestHost.Make<TextMeshProUGUI>())
            .Set("_buttonStart", _timerButton).Set("_timeUpText", _timeUpText = TestHost.Make<LocalisableTMProUGUI>());
        g.SetActive(true);
        _game.Set("_timer", _timer);
        _spin = TestHost.Make<Button>();
        _spin.onClick.AddListener(_game.OnSpinnerTapped);
        // One frame so Start runs before the test taps anything.
        EngineHost.Step();
    }

    /// <summary> Segment (0-4) the pointer points at; the 180 degree flip lands in the same segment. </summary>
    int Segment()
    {
        // Negates z and folds it into [0,180); the second modulo turns negative remainders
        // positive. Example: z 300 gives -300 % 180 = -120, then 60.
        var a = ((-_pointer.localEulerAngles.z) % 180 + 180) % 180;
        // Segments are 36 degrees wide. 60/36 = 1.67 rounds up to 2, giving segment 1. The 1e-3
        // puts an exact boundary such as 36 into the lower segment: ceil(0.999) - 1 = 0.
        return (int)Math.Ceiling(a / 36 - 1e-3) - 1;
    }

    /// <summary> Spins by tap and waits for the mission; returns the challenge shown. </summary>
    int SpinForMission()
    {
        TestHost.Tap(_spin);
        // 2.4 s covers a whole spin up to the mission showing, as in the first test: 0.3 + 2.1 s.
        EngineHost.Run(2.4f);
        return Array.IndexOf(_icons, _icon.sprite);
    }

    [Fact]
    public void TapSpinsToARandomChallengeTickingEachSegmentThenShowsMissionAndTimer()
    {
        Build(3);
        EngineHost.Run(1.1f);
        // Before any spin, the timer has moved off to x 1080.
        Assert.Equal(1080f, _timer.transform.position.x, 1);
        TestHost.Tap(_spin);
        float turned = 0;
        var up = (Vector2)_pointer.up;
        // 180 steps of 1/600 s, 0.3 s in all, summing the pointer's turn frame by frame.
        for (int i = 0; i < 180; i++)
        {
            EngineHost.Step(1 / 600f);
            turned += Vector2.Angle(up, _pointer.up);
            up = _pointer.up;
        }
        var ticks = _game.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == "1A_20090_pitch");
        Assert.True(ticks >= 4);
        // One tick per 36-degree segment crossed, within one of the total turned divided by 36.
        Assert.InRange(ticks, (int)(turned / 36) - 1, (int)(turned / 36));
        Assert.False(_panel.gameObject.activeSelf);

        EngineHost.Run(2.1f);
        var type = Array.IndexOf(_icons, _icon.sprite);
        Assert.True(_panel.gameObject.activeSelf);
        Assert.Equal(type, Segment());
        Assert.Equal(Challenges[type], _top.GetComponent<TextMeshProUGUI>().text);
        Assert.True(TestHost.Playing("pictionary_popup"));
        // 1.1 s after the mission appears, the timer is back at its resting position.
        EngineHost.Run(1.1f);
        Assert.Equal(_home, _timer.transform.position);
    }

    [Fact]
    public void TapDuringASpinOnlyWobblesTheWheel()
    {
        Build(3);
        TestHost.Tap(_spin);
        EngineHost.Run(1f);
        // A second tap 1 s into the spin must not change where the wheel stops.
        TestHost.Tap(_spin);
        EngineHost.Run(1.4f);
        var type = Array.IndexOf(_icons, _icon.sprite);
        var z = _pointer.localEulerAngles.z;
        // Two more seconds change neither the icon nor the angle, so the wheel has stopped.
        EngineHost.Run(2f);
        Assert.Equal(type, Array.IndexOf(_icons, _icon.sprite));
        Assert.Equal(z, _pointer.localEulerAngles.z);
        Assert.Equal(type, Segment());
    }

    [Theory]
    [InlineData(14, 0, 45f)]
    [InlineData(3, 1, 60f)]
    public void TimerCountsDownTicksTurnsRedInTheLastQuarterAndEndsInTimeUp(int seed, int challenge, float seconds)
    {
        Build(seed);
        // Seed 14 lands on challenge 0, with a 45 s limit; seed 3 lands on challenge 1, with 60 s.
        Assert.Equal(challenge, SpinForMission());
        var src = _timer.GetComponent<AudioSource>();
        TestHost.Tap(_timerButton);
        var start = Time.time;
        Assert.Equal(seconds + "s", _secs.text);
        Assert.True(TestHost.Playing("xylophone_happy"));

        EngineHost.Run(10f);
        Assert.Equal(seconds - 10, _slider.value);
        Assert.Equal(seconds - 10 + "s", _secs.text);
        Assert.True(src.isPlaying && src.clip.name == "start_countdown");

        // Stops 0.5 s before three quarters of the time has passed: 45 × 0.75 = 33.75, so this
        // stops at 33.25 s. Three more seconds carry it into the last quarter.
        EngineHost.Run(seconds * 3 / 4 - 10.5f);
        Assert.NotEqual(0.92f, _fill.color.r);
        EngineHost.Run(3f);
        Assert.Equal(0.92f, _fill.color.r);
        Assert.Equal("xylophone_happy_2", src.clip.name);
        Assert.InRange(src.pitch, 1.15f, 1.35f);

        Assert.True(EngineHost.RunUntil(() => _timeUp.activeSelf, seconds));
        // Precision 0 compares after rounding, so the countdown lasted the full limit to the
        // second.
        Assert.Equal(seconds, Time.time - start, 0);
        Assert.False(_panel.gameObject.activeSelf);
        Assert.Equal("Time's up!", _timeUpText.GetComponent<TextMeshProUGUI>().text);
        Assert.True(TestHost.Playing("pictonary_times_up"));
        Assert.False(_timer.CountingDown);
    }

    [Fact]
    public void StopByHandShowsAgainAndSpinAgainHidesBothForTheNextMission()
    {
        Build(3);
        SpinForMission();
        TestHost.Tap(_timerButton);
        EngineHost.Run(5f);
        // A second tap on the timer button stops the countdown early.
        TestHost.Tap(_timerButton);
        Assert.True(_timeUp.activeSelf);
        Assert.False(_panel.gameObject.activeSelf);
        Assert.Equal("Spin again", _timeUpText.GetComponent<TextMeshProUGUI>().text);
        // 70 s is longer than either limit, so the "Spin again" text and the off-screen timer stay
        // put.
        EngineHost.Run(70f);
        Assert.Equal("Spin again", _timeUpText.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1080f, _timer.transform.position.x, 1);

        // SpinAgain hides the time-up view, and a new mission gets a fresh countdown.
        _game.SpinAgain();
        Assert.False(_timeUp.activeSelf);
        SpinForMission();
        TestHost.Tap(_timerButton);
        EngineHost.Run(3f);
        Assert.True(_timer.CountingDown);
        Assert.True(_slider.value < _slider.maxValue);
    }

    [Theory]
    [InlineData(4.9f, false)]
    [InlineData(5f, true)]
    public void SwipeOfAtLeastTheMinimumSpinsTheWheel(float move, bool spins)
    {
        Build(3);
        var swipe = Make<SpinnerSwiped>("_spinner", _game);
        // A vertical drag of 5 units spins the wheel; 4.9 does not.
        swipe.OnEndDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(0, move) });
        EngineHost.Run(2.4f);
        Assert.Equal(spins, _panel.gameObject.activeSelf);
    }
}
