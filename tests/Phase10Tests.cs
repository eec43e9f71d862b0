/*
 * Tests the Phase 10 setup and game screens. They build the scene objects by hand with TestHost
 * and drive them through the calls the UI would make. BuildSetup wires six name fields and two
 * start buttons to a Phase10Setup. StartGame seats players in the static AppManager.Players, calls
 * Phase10Game.NewGame, then builds one panel per slot and steps the engine once. Small helpers
 * read the phase and points arguments and the next-phase mark out of private panel fields with
 * Get. Each test starts from TestHost.Fresh, so seats and round type left by an earlier test do
 * not carry over.
 */
using System.Linq;
using JalvaNor.Raccoon.Apps.Instructions;
using JalvaNor.Raccoon.Apps.Phase10;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Phase10Tests
{
    /// <summary>
    /// Filled by BuildSetup: index 0 is StartNormal and index 1 is StartWild, the names the start
    /// theory looks up.
    /// </summary>
    private Button[] _buttons;
    private TMP_InputField[] _fields;
    private Image[] _tokens;
    /// <summary>
    /// Filled by BuildGame, one per slot, with each panel's _index equal to its position here and
    /// in AppManager.Players.
    /// </summary>
    private Phase10Player[] _panels;
    private Phase10Game _game;

    /// <summary> The phase10_setup scene: six name fields (each hands its slot to SetPlayer on end of edit), their tokens and the normal and wild start buttons. </summary>
    private void BuildSetup()
    {
        var setup = TestHost.Make<Phase10Setup>();
        _buttons = new[] { "StartNormal", "StartWild" }.Select(n => TestHost.Make<Button>(n)).ToArray();
        _tokens = Enumerable.Range(0, 6).Select(i => TestHost.Make<Image>()).ToArray();
        _fields = Enumerable.Range(0, 6).Select(i => TestHost.Make<TMP_InputField>()).ToArray();
        for (var i = 0; i < 6; i++)
        {
            // Copies the loop variable so each listener keeps its own slot; capturing i directly
            // would hand every listener its final value, 6.
            var slot = i;
            // The listener drops the typed string and passes only the slot to SetPlayer.
            _fields[i].onEndEdit.AddListener(s => setup.SetPlayer(slot));
        }
        foreach (var b in _buttons)
            b.onClick.AddListener(setup.StartGame);
        // These fields are set before the test's first EngineHost.Step, which runs the first
        // frame.
        setup.Set("_buttons", _buttons).Set("_playerTokens", _tokens).Set("_noPlayerTokenSprite", new Sprite()).Set("_playerTokenSprite", new Sprite());
    }

    /// <summary>
    /// Sets the text and then raises onEndEdit by hand, because assigning text alone does not end
    /// an edit.
    /// </summary>
    private void Type(int slot, string name)
    {
        _fields[slot].ActivateInputField();
        _fields[slot].text = name;
        _fields[slot].onEndEdit.Invoke(name);
    }

    /// <summary> The phase10_game scene: a panel per slot (index i) with its texts, score setter and next-phase control (off, on), built inactive so Awake finds them. </summary>
    private void BuildGame()
    {
        _panels = new Phase10Player[6];
        for (var i = 0; i < 6; i++)
        {
            var go = new GameObject("Panel" + i);
            // The panel starts inactive so that Phase10Player wakes only at the SetActive(true)
            // below, once every field has been set.
            go.SetActive(false);
            var next = new GameObject("NextPhase");
            // Child 0 holds the player's own Button; child 1, "On", starts hidden and is what
            // Checked reads.
            var own = TestHost.Add<Button>(next, "Off");
            TestHost.Add<Image>(next, "On").gameObject.SetActive(false);
            next.transform.SetParent(go.transform);
            // The two localised texts get their keys, and Phase and Points later read their first
            // argument.
            _panels[i] = go.AddComponent<Phase10Player>().Set("_index", i).Set("_name", TestHost.Add<TextMeshProUGUI>(go))
                .Set("_phase", TestHost.Add<LocalisableTMProUGUI>(go).Set("_key", "phase10.phase")).Set("_points", TestHost.Add<LocalisableTMProUGUI>(go).Set("_key", "phase10.points"))
                .Set("_slash", new GameObject()).Set("_score", new GameObject()).Set("_scoreSetterText", TestHost.Add<TextMeshProUGUI>(TestHost.Add<Image>(go).gameObject))
                .Set("_nextPhase", next).Set("_winnerBorder", TestHost.Add<Image>(go).gameObject).Set("_winnerText", TestHost.Add<Image>(go).gameObject);
            // A per-iteration copy for the click closure, for the same reason as the slot copy in
            // BuildSetup.
            var panel = _panels[i];
            // A tap on the player's own control marks that panel for the next phase;
            // WhoAdvancesFollowsTheRoundType uses it.
            own.onClick.AddListener(() => panel.UpdateCheckmark(true));
            go.SetActive(true);
        }
        // _panels is assigned before StartGame's EngineHost.Step runs the first frame.
        _game = TestHost.Make<Phase10Game>().Set("_panels", _panels);
    }

    /// <summary> A game of the named players in these slots (null: empty), started as the setup does. </summary>
    private void StartGame(RoundType type, params string[] names)
    {
        TestHost.Fresh();
        for (var i = 0; i < names.Length; i++)
            AppManager.Players[i] = names[i] == null ? null : new Player { Name = names[i], Phase = 7, Points = 50 };
        AppManager.RoundType = type;
        // NewGame is called before any panel exists, in the order the setup uses before it loads
        // the game scene.
        Phase10Game.NewGame();
        BuildGame();
        EngineHost.Step();
    }

    /// <summary>
    /// The first format argument of the localised phase text, compared as a string.
    /// </summary>
    private string Phase(int i) { return ((LocalisableTMProUGUI) _panels[i].Get("_phase")).GetArgs()[0]; }

    private string Points(int i) { return ((LocalisableTMProUGUI) _panels[i].Get("_points")).GetArgs()[0]; }

    /// <summary> The panel's +/- buttons (NextRound is the round button's). </summary>
    private void Press(int i, int times, bool up = true)
    {
        for (var n = 0; n < times; n++)
            _panels[i].AdjustPoints(up);
    }

    private bool Checked(int i)
    {
        // Child 1 is the "On" image, so the mark counts as set when that child is active.
        return ((GameObject) _panels[i].Get("_nextPhase")).transform.GetChild(1).gameObject.activeSelf;
    }

    [Fact]
    public void TypedNamesSeatPlayersAndTheStartButtonsTurnOnFromTwoPlayers()
    {
        TestHost.Fresh();
        // A leftover seat; the assert after the first frame shows the setup clears every slot.
        AppManager.Players[4] = new Player { Name = "Earlier" };
        BuildSetup();
        EngineHost.Step();
        Assert.All(AppManager.Players, Assert.Null);
        Assert.All(_buttons, b => Assert.False(b.interactable));

        Type(0, "Ann");
        Assert.Equal("Ann", AppManager.Players[0].Name);
        Assert.NotNull(_tokens[0].sprite);
        Assert.False(_buttons[0].interactable);
        // Slot 3 with slot 0 is enough to enable both buttons, so the seated slots need not be
        // next to each other.
        Type(3, "Bob");
        Assert.All(_buttons, b => Assert.True(b.interactable));

        var seated = _tokens[0].sprite;
        // An empty name unseats the player and puts back a different token sprite. With one player
        // left, both buttons go off again.
        Type(0, "");
        Assert.Null(AppManager.Players[0]);
        Assert.NotSame(seated, _tokens[0].sprite);
        Assert.All(_buttons, b => Assert.False(b.interactable));
    }

    [Theory]
    [InlineData("StartNormal", RoundType.Normal)]
    [InlineData("StartWild", RoundType.Wild)]
    public void StartReadiesTheNamedPlayersForTheRoundTypeOfThePressedButtonAndLoadsTheGame(string button, RoundType type)
    {
        TestHost.Fresh();
        // Preset to Random so that the assert can only pass if the pressed button set the round
        // type.
        AppManager.RoundType = RoundType.Random;
        BuildSetup();
        EngineHost.Step();
        Type(0, "Ann");
        Type(2, "Bob");
        var pressed = _buttons.First(b => b.name == button);
        // One StartGame listener serves both buttons, so the pressed one is made the selected
        // object before the tap, as a real click would leave it.
        EventSystem.current.currentSelectedGameObject = pressed.gameObject;
        TestHost.Tap(pressed);

        Assert.Equal(type, AppManager.RoundType);
        Assert.All(AppManager.Players.Where(p => p != null), p => Assert.Equal(1, p.Phase));
        // The scene load is not immediate, so this polls for up to 5 seconds.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "phase10_game", 5f));
    }

    [Fact]
    public void ARoundScoresEveryPanelTheLowestEntryAdvancesAndTheTotalsAddUp()
    {
        StartGame(RoundType.Normal, "Ann", "Bob", null, "Cy");
        // Slot 2 is empty, so its panel is switched off.
        Assert.False(_panels[2].gameObject.activeSelf);
        Assert.Equal("Cy", ((TextMeshProUGUI) _panels[3].Get("_name")).text);
        Assert.Equal("1", Phase(0));
        Assert.Equal("0", Points(0));

        // The first NextRound opens score entry; the second commits the scores and closes it.
        _game.NextRound();
        Assert.True(((GameObject) _panels[0].Get("_score")).activeSelf);
        // Ann: 3 up and 1 down leaves 2, shown in her score setter.
        Press(0, 3);
        Press(0, 1, false);
        Assert.Equal("2", ((TextMeshProUGUI) _panels[0].Get("_scoreSetterText")).text);
        Press(1, 5);
        Press(3, 1);
        // With Ann 2, Bob 5 and Cy 1, only the lowest entry, Cy's, is marked. Once Cy reaches 3,
        // the mark moves to Ann's 2.
        Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 3 }.Select(Checked));
        Press(3, 2);
        Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 3 }.Select(Checked));

        _game.NextRound();
        // Only Ann, who had the lowest entry, advances to phase 2. Totals become 0+2, 0+5 and 0+3.
        Assert.Equal(new[] { "2", "1", "1" }, new[] { 0, 1, 3 }.Select(Phase));
        Assert.Equal(new[] { "2", "5", "3" }, new[] { 0, 1, 3 }.Select(Points));
        Assert.False(((GameObject) _panels[0].Get("_score")).activeSelf);
    }

    [Fact]
    public void ScoreEntryStaysWithinZeroTo999()
    {
        StartGame(RoundType.Normal, "Ann", "Bob");
        _game.NextRound();
        // One press down from 0 stays at 0, and 1000 presses up stop at 999.
        Press(0, 1, false);
        Press(1, 1000);
        Assert.Equal(new[] { 0, 999 }, AppManager.Players.Take(2).Select(p => p.NewPoints));
        Assert.Equal("999", ((TextMeshProUGUI) _panels[1].Get("_scoreSetterText")).text);
    }

    [Theory]
    [InlineData(RoundType.Normal, true, false)]
    [InlineData(RoundType.Random, true, true)]
    [InlineData(RoundType.Wild, false, true)]
    public void WhoAdvancesFollowsTheRoundType(RoundType type, bool lowestAdvances, bool ownControlAdvances)
    {
        StartGame(type, "Ann", "Bob");
        _game.NextRound();
        // Ann enters 0 and Bob 4, so Ann holds the lowest entry and Bob ticks his own control.
        Press(1, 4);
        TestHost.Tap(((GameObject) _panels[1].Get("_nextPhase")).transform.GetChild(0).GetComponent<Button>());
        _game.NextRound();
        // Normal: only the lowest advances; Random: both ways advance; Wild: only a player's own
        // control counts.
        Assert.Equal(lowestAdvances ? 2 : 1, AppManager.Players[0].Phase);
        Assert.Equal(ownControlAdvances ? 2 : 1, AppManager.Players[1].Phase);
    }

    [Fact]
    public void CompletingPhase10WinsTheLowestTotalAmongSeveralIsMarkedAndTheOthersDimmed()
    {
        StartGame(RoundType.Normal, "Ann", "Bob", "Cy");
        // Round 1 entries are 0/2/1 and round 2 entries are 3/2/0. From round 3 on they are 0/1/0,
        // a tie in which both Ann and Cy advance. Ann and Cy each advance in ten rounds, 1+10 =
        // 11, while Bob never does.
        for (var round = 1; round <= 11; round++)
        {
            _game.NextRound();
            Press(0, round == 2 ? 3 : 0);
            Press(1, round < 3 ? 2 : 1);
            Press(2, round == 1 ? 1 : 0);
            _game.NextRound();
            // Phase 11 is reached only in round 11, so the winner border stays off before then.
            Assert.Equal(round == 11, ((GameObject) _panels[2].Get("_winnerBorder")).activeSelf);
        }
        Assert.Equal(new[] { 11, 1, 11 }, AppManager.Players.Take(3).Select(p => p.Phase));
        // Of the two who reached phase 11, Cy's total of 1 is below Ann's 3, so only Cy wins.
        Assert.True(((GameObject) _panels[2].Get("_winnerBorder")).activeSelf);
        Assert.False(((GameObject) _panels[0].Get("_winnerBorder")).activeSelf);
        // Every graphic on the losing panel, inactive ones included, is dimmed to alpha 0.35.
        Assert.All(_panels[0].GetComponentsInChildren<MaskableGraphic>(true), g => Assert.Equal(0.35f, g.color.a));
        Assert.Equal(1f, ((GameObject) _panels[2].Get("_winnerText")).GetComponent<Image>().color.a);

        // Once there is a winner, NextRound no longer opens score entry.
        _game.NextRound();
        Assert.False(((GameObject) _panels[0].Get("_score")).activeSelf);
    }
}
