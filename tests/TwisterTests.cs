/*
 * Tests the Twister spinner game. GameScene spins the pointer to a colour, and MissionPanel shows
 * that colour with a task. The tests also cover the auto-spin loop, task drawing, the settings
 * panel, and scene reload, button sound, first-run flag and decorative spinner. Build sets every
 * serialized field through PictionaryTests.Make, including a 2 to 3 s wait, a 4 s display time,
 * three actions and two impressions, then runs one frame. Shown requires both the panel's Visible
 * flag and the Animator's "Visible" bool.
 */
using System;
using System.Globalization;
using System.Linq;
using JalvaNor.Raccoon.Apps.Instructions;
using JalvaNor.Raccoon.Apps.Twister;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static PictionaryTests;

public class TwisterTests
{
    /// <summary>
    /// Red, blue, green and yellow, in the same order as the four background sprites.
    /// </summary>
    static readonly Color[] Colors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };

    GameScene _game;
    MissionPanel _panel;
    Animator _anim;
    Image _bg, _colorBg, _type;
    Sprite[] _bgs, _types;
    LocalisableTMProUGUI _top;
    Transform _pointer;
    Button _spin;

    /// <summary> The game scene: pointer, mission card (inactive until Start), a spin button; actions a1-a3, impressions i1-i2. </summary>
    void Build(int seed, bool auto = false)
    {
        TestHost.Fresh(seed);
        _bgs = Sprites(4);
        _types = Sprites(2);
        _panel = Make<MissionPanel>("_topLabel", _top = TestHost.Make<LocalisableTMProUGUI>(), "_bottomLabel", TestHost.Make<LocalisableTMProUGUI>(),
            "_colorBg", _colorBg = TestHost.Make<Image>(), "_backgroundImage", _bg = TestHost.Make<Image>(), "_typeImage", _type = TestHost.Make<Image>(),
            "_anim", _anim = TestHost.Make<Animator>(), "_redBg", _bgs[0], "_blueBg", _bgs[1], "_greenBg", _bgs[2], "_yellowBg", _bgs[3],
            "_actionSprite", _types[0], "_impressionSprite", _types[1], "_redColor", Colors[0], "_blueColor", Colors[1], "_greenColor", Colors[2], "_yellowColor", Colors[3]);
        // Hidden after it has woken; a spin shows it again.
        _panel.gameObject.SetActive(false);
        _game = Make<GameScene>("_missionView", _panel, "Pointer", _pointer = new GameObject("pointer").transform, "_autoSpin", auto,
            "WaitRange", new JalvaNor.Raccoon.Apps.Twister.Range { Min = 2, Max = 3 }, "DisplayTime", 4f, "_actions", "a1\na2\na3", "_impressions", "i1\ni2");
        _spin = TestHost.Make<Button>();
        _spin.onClick.AddListener(_game.OnSpinnerTapped);
        EngineHost.Step();
    }

    bool Shown { get { return _panel.Visible && _anim.GetBool(Animator.StringToHash("Visible")); } }

    [Fact]
    public void TapSpinsToAColourAndTaskShowsTheCardAndATapHidesIt()
    {
        Build(1);
        TestHost.Tap(_spin);
        Assert.True(TestHost.Playing("pointer_TWI"));
        EngineHost.Run(1.4f);
        Assert.False(_panel.Visible);
        EngineHost.Run(0.2f);
        Assert.True(Shown);
        Assert.True(TestHost.Playing("swirl_TWI"));
        Assert.Equal(_bgs[2], _bg.sprite);
        Assert.Equal(Colors[2], _colorBg.color);
        Assert.Equal(_types[0], _type.sprite);
        // Seed 1 stops at z 337.5, on green with an action task.
        Assert.Equal(360 - 22.5f, _pointer.localEulerAngles.z, 1);
        Assert.Contains(_top.GetComponent<TextMeshProUGUI>().text, new[] { "a1", "a2", "a3", "Move to the colour shown" });

        // A tap while the card shows hides it without spinning; the next tap spins again.
        TestHost.Tap(_spin);
        Assert.False(_panel.Visible || _anim.GetBool(Animator.StringToHash("Visible")));
        TestHost.Tap(_spin);
        EngineHost.Run(1.6f);
        Assert.True(Shown);
    }

    [Fact]
    public void AutoSpinShowsACardAfterAWaitInRangeForDisplayTimeAndRepeatsUntilTurnedOff()
    {
        Build(1, true);
        for (int i = 0; i < 2; i++)
        {
            var from = Time.time;
            Assert.True(EngineHost.RunUntil(() => _panel.Visible, 5f));
            // The first card appears after the 2 to 3 s wait plus the spin, with margin: 3.5 to
            // 4.52 s.
            Assert.InRange(Time.time - from, 3.5f, 4.52f);
            TestHost.Tap(_spin);
            // In auto spin, a tap leaves the card up for its full DisplayTime.
            Assert.True(_panel.Visible);
            // Auto spin stays on after the first card and is off after the second, so nothing
            // shows in the last 10 s.
            _game.AutoSpin = i == 0;
            from = Time.time;
            Assert.True(EngineHost.RunUntil(() => !_panel.Visible, 5f));
            Assert.Equal(4f, Time.time - from, 1);
        }
        Assert.False(EngineHost.RunUntil(() => _panel.Visible, 10f));
    }

    [Fact]
    public void AutoSpinSwitchedOffAndOnAgainWithinACycleKeepsOneLoop()
    {
        Build(1, true);
        Assert.True(EngineHost.RunUntil(() => _panel.Visible, 5f));
        _game.AutoSpin = false;
        _game.AutoSpin = true;
        var t = new System.Collections.Generic.List<float>();
        var was = true;
        EngineHost.RunUntil(() => { if (_panel.Visible != was) t.Add(Time.time); was = _panel.Visible; return false; }, 30f);
        // From the first hide on, each hidden span is the wait plus the spin, each shown one DisplayTime.
        Assert.True(t.Count >= 6);
        // Odd i measure a hidden span, the wait plus the spin: 3.5 to 4.6 s. Even i measure a
        // shown span, DisplayTime 4 s: 3.9 to 4.1 s.
        Assert.All(Enumerable.Range(1, t.Count - 1), i => Assert.InRange(t[i] - t[i - 1], i % 2 == 1 ? 3.5f : 3.9f, i % 2 == 1 ? 4.6f : 4.1f));
    }

    [Fact]
    public void AutoSpinSwitchedOnAndOffOverATappedCardLeavesTheWheelTappable()
    {
        Build(1);
        TestHost.Tap(_spin);
        EngineHost.Run(1.6f);
        _game.AutoSpin = true;
        _game.AutoSpin = false;
        // The manually spun card still hides after auto spin is switched on and off over it.
        Assert.True(EngineHost.RunUntil(() => !_panel.Visible, 10f));

        TestHost.Tap(_spin);
        EngineHost.Run(1.6f);
        Assert.True(Shown);
    }

    [Fact]
    public void TaskIsTheDefaultOneTimeInFiveElseTheNextShuffledLineUntilUsedUp()
    {
        Build(1);
        var draws = Enumerable.Range(0, 300).Select(i => _game.GetAction(MissionType.Action)).ToList();
        var defaults = draws.Count(d => d == "twister.game.action.default");
        // The default task is drawn about one time in five, 60 of 300 expected; 40 to 80 pass.
        Assert.InRange(defaults, 40, 80);
        var lines = draws.Where(d => d != "twister.game.action.default").ToList();
        // Non-default draws in groups of three must each hold a1, a2 and a3 once, so a line
        // repeats only after the list is used up.
        var rounds = Enumerable.Range(0, lines.Count / 3).Select(r => string.Join(",", lines.Skip(r * 3).Take(3))).ToList();
        Assert.All(rounds, r => Assert.Equal("a1,a2,a3", string.Join(",", r.Split(',').OrderBy(x => x))));
        // The groups are not all in one order, so the lines are shuffled.
        Assert.True(rounds.Distinct().Count() > 1);
        Assert.All(Enumerable.Range(0, 20).Select(i => _game.GetAction(MissionType.Impression)),
            d => Assert.Contains(d, new[] { "i1", "i2", "twister.game.impression.default" }));
    }

    [Fact]
    public void SettingsSlidersSetWaitRangeAndDisplayTimeAndTheToggleSwitchesAutoSpin()
    {
        Build(1);
        // Invariant culture makes the labels use a dot, as in "2.0".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var s = new Slider[3];
        var l = new TextMeshProUGUI[4];
        for (int i = 0; i < 4; i++) l[i] = TestHost.Make<TextMeshProUGUI>();
        // The slider maximum is raised from its default of 1 so values such as 2 to 4 are not
        // clamped.
        for (int i = 0; i < 3; i++) (s[i] = TestHost.Make<Slider>()).maxValue = 10;
        var p = Make<ParameterAdjustment>("Game", _game, "WaitRangeMinLabel", l[0], "WaitRangeMaxLabel", l[1], "DisplayTimeLabel", l[2], "AutoSpinLabel", l[3],
            "WaitRangeMinSlider", s[0], "WaitRangeMaxSlider", s[1], "DisplayTimeSlider", s[2]);
        s[0].onValueChanged.AddListener(p.ChangeWaitRangeMin);
        s[1].onValueChanged.AddListener(p.ChangeWaitRangeMax);
        s[2].onValueChanged.AddListener(p.ChangeDisplayTime);
        var toggle = TestHost.Make<Button>();
        toggle.onClick.AddListener(p.ToggleAutoSpin);
        EngineHost.Step();
        // After a frame, the sliders show the game's current 2, 3 and 4.
        Assert.Equal(new[] { 2f, 3f, 4f }, s.Select(x => x.value));
        Assert.Equal(new[] { "2.0", "3.0", "4.0", "Enable auto spin" }, l.Select(x => x.text));

        s[0].value = 0.5f;
        s[1].value = 1.5f;
        s[2].value = 2.5f;
        Assert.Equal(new[] { "0.5", "1.5", "2.5" }, l.Take(3).Select(x => x.text));
        Assert.Equal(0.5f, _game.WaitRange.Min);
        Assert.Equal(1.5f, _game.WaitRange.Max);
        Assert.Equal(2.5f, _game.DisplayTime);

        TestHost.Tap(toggle);
        Assert.True(_game.AutoSpin);
        Assert.Equal("Disable auto spin", l[3].text);
        // The new 0.5 to 1.5 s wait plus the spin brings a card within 3.1 s.
        Assert.True(EngineHost.RunUntil(() => _panel.Visible, 3.1f));
        TestHost.Tap(toggle);
        Assert.False(_game.AutoSpin);
        Assert.Equal("Enable auto spin", l[3].text);
    }

    [Fact]
    public void ReloadButtonSoundFirstRunFlagAndDecorativeSpinner()
    {
        TestHost.Fresh();
        SceneManager.LoadScene("twister_game");
        EngineHost.Step();
        var scene = TestHost.Make<MainScene>();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        var loads = 0;
        SceneManager.sceneLoaded += (sc, m) => loads += sc.name == "twister_game" ? 1 : 0;
        // The sceneLoaded handler above counts exactly one reload of twister_game.
        scene.ReloadScene();
        EngineHost.Step();
        Assert.Equal(1, loads);
        // Unity's == reports the MainScene as destroyed by the reload.
        Assert.True(scene == null);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        BaseScene.ButtonClicked();
        Assert.True(TestHost.Playing("btn_TWI"));

        TestHost.Make<FirstRunScreen>();
        Assert.True(FirstRunScreen.ShowFirstRunscreen);
        var spinner = TestHost.Make<Spinner>();
        spinner.RotationSpeed = 2;
        // Ten frames' worth of time: the first-run flag clears, is saved to PlayerPrefs, and the
        // spinner turns 20 degrees, ten times its RotationSpeed.
        EngineHost.Run(10 / 60f);
        Assert.False(FirstRunScreen.ShowFirstRunscreen);
        Assert.Equal(1, PlayerPrefs.GetInt("HasShownFirstRunScreen_Twister", 0));
        Assert.Equal(20f, spinner.transform.localEulerAngles.z, 2);
    }
}
