/*
 * xUnit tests for the Game of Life app's setup and game scenes, run against the engine stubs. Each
 * test resets the host with TestHost.Fresh, optionally with a seed, and adds players to
 * AppManagerGOL's list, which stays in place across scene loads. It then builds a scene's objects
 * by hand. Add, Fill, Child and Prefab create child GameObjects and assign them to the components'
 * fields by name through reflection. Each scene root is created inactive and switched on only
 * after all fields are wired. Tests then drive the scene by calling handlers, tapping buttons or
 * sending messages, and advance time with EngineHost.Step, Run and RunUntil before checking
 * players, UI and objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.GameOfLife;
using JalvaNor.Raccoon.Apps.Instructions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Nav = JalvaNor.Raccoon.Apps.GameOfLife.NavigationManager;
using Object = UnityEngine.Object;

public class GameOfLifeTests
{
    /// <summary>
    /// The root of the scene currently being built. Each builder replaces it, and Add parents new
    /// objects under it unless given another parent.
    /// </summary>
    GameObject _root;
    SetupSceneScript _setup;
    PlayerPanel[] _panels;
    EditPlayer _edit;
    ColorSelector[] _colors;
    Button _start;
    GameManager _gm;
    GameUIControl _ui;
    StraightPanel _top;
    ForkPanel _forkTop;
    RoadFactory _roads;
    CarControl _car;
    GameSpinner _spin;
    FollowCamera _cam;
    BackgroundScroll _scroll;
    Nav _nav;
    FireWorks _fw;
    BackgroundElement _bg;

    /// <summary>
    /// Static shortcuts, so each read sees the live player list and GameManager's static index,
    /// even after a scene reload.
    /// </summary>
    static List<CharacterData> Players { get { return AppManagerGOL.Instance.PlayersData; } }
    static int Cur { get { return GameManager.currentPlayerIndex; } }
    static CharacterData CurP { get { return Players[Cur]; } }
    /// <summary>
    /// Casts what the Get extension returns for the named member of o. The tests use it to reach
    /// fields such as _nameLabel that have no public accessor here.
    /// </summary>
    static T F<T>(object o, string field) { return (T)o.Get(field); }
    string CarName { get { return F<TextMeshPro>(_car, "_nameLabelTop").text; } }
    string Label(int i) { return F<TextMeshProUGUI>(_panels[i], "_nameLabel").text; }
    InputField NameField { get { return F<InputField>(_edit, "_editName"); } }
    Button ColorButton(PlayerColor c) { return F<Button>(_colors[(int)c], "colorButton"); }

    /// <summary>
    /// Adds n players named P0, P1 and so on, with colour (PlayerColor)i. For example,
    /// AddPlayers(3) gives P0 to P2 with the first three colours. Setting the first peg to Male
    /// gives each player a gender, which the baby test relies on when it expects the new peg in
    /// slot 1.
    /// </summary>
    static void AddPlayers(int n)
    {
        for (int i = 0; i < n; i++)
        {
            var p = new CharacterData { Name = "P" + i, CarColor = (PlayerColor)i };
            p.Pegs[0] = PegType.Male;
            AppManagerGOL.Instance.AddPlayer(p);
        }
    }

    // ---- scene builders: the objects the scenes and prefabs hold, wired as their serialized fields ----

    T Add<T>(string name = null, Component parent = null) where T : Component
    {
        // The object is named after the type unless a name is given. It goes under parent, or
        // under _root when parent is null. With worldPositionStays false, its zero local position
        // puts it at the parent's origin.
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent != null ? parent.transform : _root.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary> Gives each named field a new child holding its type (six of them for an array). </summary>
    static T Fill<T>(T c, params string[] fields) where T : Component
    {
        foreach (string name in fields)
        {
            Type t = null;
            // Walks up the base types until one declares the field, because GetField does not
            // return private fields declared in a base class. A name that no class declares makes
            // b null past object, and the next GetField call then throws a NullReferenceException.
            for (Type b = c.GetType(); t == null; b = b.BaseType)
                t = b.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.FieldType;
            if (!t.IsArray) { c.Set(name, Child(t, c)); continue; }
            // The array is created with the element type, so the field receives a properly typed
            // array such as SpriteRenderer[], with each slot a separate child.
            var a = Array.CreateInstance(t.GetElementType(), 6);
            for (int i = 0; i < 6; i++) a.SetValue(Child(t.GetElementType(), c), i);
            c.Set(name, a);
        }
        return c;
    }

    static object Child(Type t, Component parent)
    {
        var go = new GameObject(t.Name);
        go.transform.SetParent(parent.transform, false);
        if (t == typeof(Button)) go.AddComponent<Image>();
        // A field typed GameObject takes the bare object; any other type gets a component of that
        // type added to it.
        if (t == typeof(GameObject)) return go;
        var c = go.AddComponent(t);
        // The scene gives every label a key.
        if (c is LocalisableTMProUGUI) c.Set("_key", "label");
        return c;
    }

    static T Prefab<T>(params string[] fields) where T : Component
    {
        // Prefab instances come from EngineHost.CreatePrefab under the type's name and are then
        // filled like scene objects. They are used for the references the scripts receive as
        // prefabs: road parts, the fork, cards, score rows and particles.
        return Fill(EngineHost.CreatePrefab(typeof(T).Name, typeof(T)).GetComponent<T>(), fields);
    }

    void BuildSetup()
    {
        // The root starts inactive and is activated as the last step, so the setup components are
        // only switched on once every field has been assigned.
        _root = new GameObject("gameOfLife_setup");
        _root.SetActive(false);
        _setup = Add<SetupSceneScript>();
        // Four panels, matching the four slots that the setup tests check by index.
        _panels = Enumerable.Range(0, 4).Select(i => Fill(Add<PlayerPanel>(), "_carImage", "_pegs", "_nameLabel", "_panelButton", "_removeButton", "_layout")).ToArray();
        _edit = Fill(Add<EditPlayer>(), "_maleButton", "_maleGlow", "_femaleButton", "_femaleGlow", "_doneButton", "_carSpinner", "_carImage", "_pegs", "_editName");
        _edit.Set("_group", _edit.gameObject.AddComponent<CanvasGroup>());
        // One ColorSelector per PlayerColor value, parented under the editor and told its colour
        // through buttonColor. ColorButton(c) indexes this array by (int)c, which relies on the
        // enum values running 0, 1, 2 and so on in order.
        _colors = ((PlayerColor[])Enum.GetValues(typeof(PlayerColor)))
            .Select(c => Fill(Add<ColorSelector>(null, _edit), "colorButton", "colorImage", "SelectedImage", "DeselectedImage").Set("buttonColor", c)).ToArray();
        _edit.Set("_colorButtons", _colors);
        // _start is assigned inside the chain so the tests can check the start button's state
        // later.
        _setup.Set("_playerPanels", _panels).Set("_editPanel", _edit).Set("_startButton", _start = Add<Button>());
        _root.SetActive(true);
    }

    void SetupWith(int players)
    {
        TestHost.Fresh();
        // Players are added before the scene is built and stepped, so the panels start from them.
        AddPlayers(players);
        BuildSetup();
        EngineHost.Step();
    }

    void OpenEditor(int panel)
    {
        _setup.PlayerPressed(_panels[panel]);
        // One second lets the editor's flip-in finish; the tests check that the editor is visible
        // and interactable only after it.
        EngineHost.Run(1f);
    }

    void EndEdit(string text)
    {
        // onEndEdit is invoked explicitly after setting the text, so the editor's handler receives
        // exactly what the field holds.
        NameField.text = text;
        NameField.onEndEdit.Invoke(NameField.text);
    }

    /// <summary> Enters gameOfLife_game from <paramref name="from"/> and builds its objects. </summary>
    void BuildGame(int players, string from = "gameOfLife_setup")
    {
        // Players are added before any load and survive it in AppManagerGOL. BuildGame(0)
        // therefore reuses whoever is left, as the re-entry test does.
        AddPlayers(players);
        // Loading from first gives the game scene a previous scene. The entry theory shows that
        // arriving from gameOfLife_instructions skips the reshuffle and the delayed music.
        SceneManager.LoadScene(from);
        EngineHost.Step();
        JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("gameOfLife_game");
        EngineHost.Step();
        _root = new GameObject("gameOfLife_game");
        _root.SetActive(false);
        // First, so its Start draws the turn before RoadFactory.Start colours the first card for it.
        _gm = Add<GameManager>();
        Add<Canvas>();
        _ui = Fill(Add<GameUIControl>(), "_stopButton");
        _ui.gameObject.AddComponent<Animator>();
        // intro gets two children in the order top, then bottom, which the intro test reads as
        // child 0 and child 1.
        var intro = Add<Transform>("intro");
        Add<Transform>("top", intro);
        Add<Transform>("bottom", intro);
        // Only the top straight and fork panels are kept in fields; the tests check those, while
        // the bottom ones are just wired.
        _ui.Set("_topStraightPanel", _top = StraightUI()).Set("_bottomStraightPanel", StraightUI())
            .Set("_topForkPanel", _forkTop = ForkUI()).Set("_bottomForkPanel", ForkUI()).Set("_startText", intro.gameObject);
        // Six stories worth 10 points each: the first three have profession key job, and story 3 +
        // i has key p + i. Fork i carries profession key p + i, so every fork side's profession
        // has a matching story, as the fork test expects after a left choice.
        _ui.Data = ScriptableObject.CreateInstance<StoryDataContainer>()
            .Set("StoryDatas", Enumerable.Range(0, 6).Select(i => new StoryData { StoryKey = "story", GainedPoints = 10, ProfessionKey = i < 3 ? "job" : "p" + (i - 3) }).ToList())
            .Set("ForkDatas", Enumerable.Range(0, 3).Select(i => new ForkDirection { LocationKey = "l" + i, ProfessionKey = "p" + i }).ToList());
        _roads = Add<RoadFactory>();
        _roads.GameUI = _ui;
        _car = Fill(Add<CarControl>(), "_carSprite", "_pegs", "_nameLabelTop", "_nameLabelBottom", "_nameBalloon", "_scoreLabel");
        _car.gameObject.AddComponent<Animator>();
        _spin = Fill(Add<GameSpinner>(), "Dots", "SpinnerVisual", "VisualPos", "BasePos", "HiddenPos");
        // Only VisualPos gets a non-zero position. BasePos stays at zero, which the start test
        // compares with the spinner's resting position.
        _spin.VisualPos.localPosition = Vector3.up * 5;
        // Twelve spinner parts, 30 degrees apart. With three players the start test expects part i
        // to take player i % 3's colour.
        _spin.Parts = Enumerable.Range(0, 12).Select(i => Fill(Add<SpinnerPart>(null, _spin.SpinnerVisual), "Background", "CarVisual")).ToList();
        _cam = Add<FollowCamera>();
        _cam.Target = _car.transform;
        // The camera sits 10 units behind the origin. The scenery test expects it to follow the
        // car at that depth, so a car at (0, 8, 0) gives a camera at (0, 8, -10).
        _cam.transform.position = Vector3.back * 10;
        _scroll = Add<BackgroundScroll>(null, _cam);
        _scroll.TilingMaterial = new Material();
        _scroll.DoUpdate = true;
        _nav = Fill(Add<Nav>(), "RoadParent");
        _nav.Roads = _roads;
        _nav.Cam = _cam;
        _nav.Car = _car;
        _nav.Spinner = _spin;
        // The current part and the single prefab part both end 10 units straight ahead. The fork's
        // left and right sides end at x = -5 and x = 5, so the tests can tell which side the next
        // piece was laid from.
        _nav.CurrentPart = Road(Add<RoadPart>(), 0);
        _nav.RoadParts = new[] { Road(Prefab<RoadPart>(), 0) };
        _nav.Fork = Prefab<RoadFork>("Left", "Right");
        Road(_nav.Fork.Left, -5);
        Road(_nav.Fork.Right, 5);
        _gm.Navigation = _nav;
        _gm.GameUI = _ui;
        _gm.Roads = _roads;
        _gm.Set("endGameObject", EndScreen());
        var bg = _gm.BackgroundData = ScriptableObject.CreateInstance<BackgroundDataContainer>();
        bg.waterSprites = Sprites(8);
        // One six-sprite array is shared by the bush, edge, random-land and small-land lists.
        // Water has eight sprites, from which the scenery test expects six distinct ones to be
        // picked.
        bg.bushSprites = bg.edgeSprites = bg.randomLandSprites = bg.smallLandSprites = Sprites(6);
        bg.skySprites = Sprites(2);
        _bg = Fill(Add<BackgroundElement>(), "SpecificItems", "WaterItems", "LandItems", "SmallLandItems", "EdgeItems", "Bushes", "SkyItems");
        // A single white firework colour, with a particle prefab whose copies the win test finds
        // under the fireworks object.
        _fw = Fill(Add<FireWorks>(), "_leftTop", "_rightBottom").Set("_fireWorkParticle", Prefab<ParticleSystem>()).Set("_possibleColors", new[] { Color.white });
        Fill(Add<ZoomOnCar>(), "anim");
        // Activating last means the components are only switched on after all cross-references are
        // set, including GameManager's, which was added first.
        _root.SetActive(true);
    }

    /// <summary>
    /// Each Sprite is a separate object, so Distinct and Contains in the scenery test compare by
    /// object.
    /// </summary>
    static Sprite[] Sprites(int n) { return Enumerable.Range(0, n).Select(i => new Sprite()).ToArray(); }

    static RoadPart Road(RoadPart part, float x)
    {
        // EndPoint is a child at local (x, 10, 0). The tests compare a new piece's world position
        // with the previous piece's end point.
        Fill(part, "EndPoint").EndPoint.localPosition = new Vector3(x, 10, 0);
        return part;
    }

    StraightPanel StraightUI()
    {
        var s = Fill(Add<StraightPanel>(), "ProfessionImage", "ProfessionName", "ProfessionNumber", "StoryText", "headerImage", "plusImage", "minusImage", "AddedCards");
        // A CanvasGroup is added because the tests read its interactable flag to see which panel
        // currently takes input.
        s.gameObject.AddComponent<CanvasGroup>();
        return s;
    }

    ForkPanel ForkUI()
    {
        var f = Fill(Add<ForkPanel>(), "_leftButton", "_rightButton", "_leftLabel", "_rightLabel");
        f.gameObject.AddComponent<CanvasGroup>();
        return f;
    }

    static EndGameScreen EndScreen()
    {
        var e = Prefab<EndGameScreen>("_cardsPanel", "_scoreView", "_buttonLabel");
        e.gameObject.AddComponent<Animator>();
        // Two card kinds, worth 10 and 20 points, feed the end-of-round counting. Cards are
        // created under elementsParent, where TapCard looks them up by index.
        Fill(F<CountCardsPanel>(e, "_cardsPanel"), "elementsParent", "scroll", "playerLabel", "scoreLabel", "headerImage")
            .Set("cardElement", Prefab<CountCardsElement>("cardImage", "plusButton", "minusButton", "counterLabel"))
            .Data = new[] { new CountCardsPanel.CountCardData { CardValue = 10 }, new CountCardsPanel.CountCardData { CardValue = 20 } };
        // The score overview gets a divider prefab and a player-row prefab. The tests expect
        // playerPanelParent to hold 3 children with two players and 5 with three.
        Fill(F<ScoreOverview>(e, "_scoreView"), "playerPanelParent").Set("dividerObj", Prefab<RectTransform>())
            .Set("playerObj", Prefab<ScorePlayer>("_nameLabel", "_previousScore", "_missionScore", "_leftoverBonus", "_winBonus", "_totalScore", "_scoreBg", "_carImage", "_pegs"));
        return e;
    }

    void GameWith(int players, int seed = 1)
    {
        // The seed goes to TestHost.Fresh; only the start test passes its own (5) rather than the
        // default 1.
        TestHost.Fresh(seed);
        BuildGame(players);
        // 6.1 seconds lets the opening sequence run, so that the tests built on GameWith can play
        // the first card straight away.
        EngineHost.Run(6.1f);
    }

    /// <summary> The continue button, then the drive, the spinner and the next piece (5 s). </summary>
    void Turn()
    {
        _ui.ContinuePressed();
        // 5.1 seconds is the summary's 5 seconds plus a margin, so the next piece is in place
        // before the following check.
        EngineHost.Run(5.1f);
    }

    /// <summary>
    /// The newest road piece: the current straight part while the roads are straight, otherwise the
    /// current fork.
    /// </summary>
    Component LastPiece { get { return _roads.IsStraight ? (Component)_nav.CurrentPart : _nav.CurrentFork; } }

    static void TapCard(CountCardsPanel cards, int card, string button, int times)
    {
        // Card number card is found by its place under elementsParent, and its plus or minus
        // button is tapped times times.
        var element = F<Transform>(cards, "elementsParent").GetChild(card).GetComponent<CountCardsElement>();
        for (int i = 0; i < times; i++) TestHost.Tap(F<Button>(element, button));
    }

    // ---- setup scene ----

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    public void SetupScreenFillsKnownPlayersOpensOnlyTheNextEmptyPanelAndClearsScores(int count)
    {
        TestHost.Fresh();
        AddPlayers(count);
        // A non-zero score is set before the scene starts, to show that setup clears it:
        // TotalScore reads 0 afterwards.
        Players[0].GameScore = 30;
        BuildSetup();
        EngineHost.Step();

        Assert.False(_edit.gameObject.activeSelf);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < count ? "P" + i : "?", Label(i));
            // Panels up to and including the first empty one are pressable. With 1 player, panels
            // 0 and 1 are; with 4, all four are. Start needs at least two players.
            Assert.Equal(i <= count, F<Button>(_panels[i], "_panelButton").interactable);
        }
        Assert.Equal(count >= 2, _start.interactable);
        Assert.Equal(0, Players[0].TotalScore);
    }

    [Fact]
    public void EmptyPanelAddsAPlayerWithAFreeColourAndNumberedNameThenTheEditorFlipsIn()
    {
        SetupWith(2);

        _setup.PlayerPressed(_panels[2]);

        var p = Players[2];
        // The third panel with two players gives Player 3, numbered count + 1, with a colour that
        // neither existing player holds.
        Assert.Equal("Player 3", p.Name);
        Assert.DoesNotContain(Players.Take(2), q => q.CarColor == p.CarColor);
        // Six pegs all at their default value, unlike AddPlayers' players, whose first peg is
        // Male.
        Assert.Equal(new PegType[6], p.Pegs);
        Assert.True(TestHost.Playing("button_GOL"));
        EngineHost.Run(1f);
        Assert.True(_edit.gameObject.activeSelf && _edit.GetComponent<CanvasGroup>().interactable);
        Assert.Equal(Vector3.one, _edit.transform.localScale);
        Assert.Equal("Player 3", NameField.text);
    }

    [Fact]
    public void EditorSetsGenderAFreeColourAndANameOfAtMost14Characters()
    {
        SetupWith(2);
        OpenEditor(2);
        var p = Players[2];

        TestHost.Tap(F<Button>(_edit, "_maleButton"));
        TestHost.Tap(ColorButton(PlayerColor.Blue));
        // free is taken after the Blue tap, so it is a colour no player holds at that point.
        // Tapping it must make it p's colour, while Blue's button ends up disabled.
        var free = _colors.First(c => !AppManagerGOL.Instance.PlayerColorExists(c.ButtonColor)).ButtonColor;
        TestHost.Tap(ColorButton(free));
        EndEdit("Bartholomew Jones");

        Assert.Equal(PegType.Male, p.Pegs[0]);
        Assert.True(F<GameObject>(_edit, "_maleGlow").activeSelf);
        Assert.Equal(free, p.CarColor);
        Assert.Equal(AppManagerGOL.PlayerColorColor(free), F<Image>(_edit, "_carImage").color);
        Assert.False(ColorButton(PlayerColor.Blue).interactable);
        // The 17-character name "Bartholomew Jones" is cut to its first 14 characters.
        Assert.Equal("Bartholomew Jo", p.Name);
    }

    [Fact]
    public void ConfirmIsRefusedWithoutGenderOrWithAnotherPlayersNameElseTheEditorFlipsOut()
    {
        SetupWith(1);
        OpenEditor(1);
        var male = F<Button>(_edit, "_maleButton");

        // Without a gender, DoneEditing shakes the male button with an iTween and leaves the name
        // field alone. With male chosen but P0's name taken, the name field shakes instead and the
        // editor stays open.
        _setup.DoneEditing();
        Assert.NotNull(male.GetComponent<iTween>());
        Assert.Null(NameField.GetComponent<iTween>());
        TestHost.Tap(male);
        EndEdit("P0");
        _setup.DoneEditing();
        Assert.NotNull(NameField.GetComponent<iTween>());
        EngineHost.Run(1f);
        Assert.True(_edit.gameObject.activeSelf);

        // A unique name closes the editor after one second and writes the label. With two players
        // now, panels 0 to 2 are pressable and panel 3 is not.
        EndEdit("Zoe");
        _setup.DoneEditing();
        EngineHost.Run(1f);
        Assert.False(_edit.gameObject.activeSelf);
        Assert.Equal("Zoe", Label(1));
        Assert.Equal(Vector3.one, _panels[1].transform.localScale);
        Assert.True(_start.gameObject.activeSelf && _start.interactable);
        Assert.Equal(new[] { true, true, true, false }, _panels.Select(q => F<Button>(q, "_panelButton").interactable));
    }

    [Fact]
    public void RemovingAPlayerRefreshesThePanelsAndTheStartButton()
    {
        SetupWith(2);

        // Removing panel 0's player moves P1 to the first panel. With one player left, Start turns
        // off and the close sound plays.
        _setup.RemovePlayer(_panels[0]);

        Assert.Equal(new[] { "P1" }, Players.Select(p => p.Name));
        Assert.Equal(new[] { "P1", "?", "?", "?" }, Enumerable.Range(0, 4).Select(Label));
        Assert.False(_start.interactable);
        Assert.True(TestHost.Playing("btn_setup_close"));
    }

    [Fact]
    public void StartGameLoadsTheGameScene()
    {
        SetupWith(2);

        _setup.StartGame();

        Assert.True(TestHost.Playing("button_GOL"));
        // RunUntil's result is asserted, so the active scene must become gameOfLife_game within 5
        // seconds of game time.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "gameOfLife_game", 5f));
    }

    [Fact]
    public void FirstRunScreenMarksItselfShownAndItsButtonLoadsTheGame()
    {
        TestHost.Fresh();
        var screen = TestHost.Make<FirstRunScreen>();
        EngineHost.Step();
        Assert.False(FirstRunScreen.ShowFirstRunscreen);
        // -1 is Unity's SleepTimeout.NeverSleep value.
        Assert.Equal(-1, Screen.sleepTimeout);

        screen.ToGameScreen();
        // The load requested by ToGameScreen only takes effect at the end of a frame, so one Step
        // is needed before checking the scene.
        EngineHost.Step();

        Assert.Equal("gameOfLife_game", SceneManager.GetActiveScene().name);
    }

    // ---- game scene ----

    [Fact]
    public void GameStartDrawsAStartPlayerTurnsTheSpinnerToHisColourShowsTheCarAndTheFirstCard()
    {
        TestHost.Fresh(5);
        BuildGame(3);
        EngineHost.Step();

        // The start player is drawn from indices 0 to 2 for three players.
        Assert.InRange(Cur, 0, 2);
        Assert.Equal(Enumerable.Range(0, 12).Select(i => Players[i % 3].CarColor), _spin.Parts.Select(p => p.Col));
        EngineHost.Run(6.6f);
        // The spinner should rest at 270 + 30 × Cur degrees. Adding 720 before % 360 keeps the
        // difference positive, and anything within half a degree of 0 or 360 passes. For Cur = 2
        // and z = 330: (330 - 270 - 60 + 720) % 360 = 0.
        float turned = (_spin.SpinnerVisual.localEulerAngles.z - 270 - 30 * Cur + 720) % 360;
        Assert.True(turned < 0.5f || turned > 359.5f, "spinner at " + turned);
        Assert.Equal(_spin.BasePos.localPosition, _spin.SpinnerVisual.localPosition);
        Assert.True(_car.GetComponent<Animator>().GetBool("Start"));
        // Assert.Same demands the very CharacterData object from the list, not an equal copy.
        Assert.Same(CurP, _car.Get("_nextPlayer"));
        Assert.True(_top.GetComponent<CanvasGroup>().interactable);
        Assert.Equal(AppManagerGOL.PlayerColorColor(CurP.CarColor), F<Image>(_top, "headerImage").color);
    }

    [Fact]
    public void AStartPlayerIsDrawnAgainWhenTheKeptOneHasLeftTheGame()
    {
        TestHost.Fresh();
        BuildGame(3);
        EngineHost.Step();
        // Forces the kept index to the last player and then removes that player. The next game
        // must draw again from the two who remain.
        GameManager.currentPlayerIndex = 2;
        AppManagerGOL.Instance.RemovePlayer(Players[2]);

        BuildGame(0);
        EngineHost.Run(6.6f);

        Assert.InRange(Cur, 0, 1);
        Assert.True(_top.GetComponent<CanvasGroup>().interactable);
    }

    [Theory]
    [InlineData("gameOfLife_setup", true)]
    [InlineData("gameOfLife_instructions", false)]
    public void EntryFromAnywhereButTheInstructionsReshufflesThePlayersAndStartsTheMusicLater(string from, bool reshuffled)
    {
        TestHost.Fresh();
        BuildGame(4, from);
        EngineHost.Step();

        // A reshuffle only reorders: the four names stay distinct either way.
        Assert.Equal(reshuffled, !Players.Select(p => p.Name).SequenceEqual(new[] { "P0", "P1", "P2", "P3" }));
        Assert.Equal(4, Players.Select(p => p.Name).Distinct().Count());
        var music = AudioManager.Instance.BackgroundPlayer;
        // Arriving from the instructions, music is already on after one step. Otherwise it starts
        // within 4.1 more seconds, with the game_backgroundmusic clip in both cases.
        Assert.Equal(!reshuffled, music.isPlaying);
        EngineHost.Run(4.1f);
        Assert.True(music.isPlaying && music.clip.name == "game_backgroundmusic");
    }

    [Fact]
    public void IntroTextSlidesInThenOutAndHides()
    {
        TestHost.Fresh();
        BuildGame(2);
        var intro = F<GameObject>(_ui, "_startText");
        Transform top = intro.transform.GetChild(0), bottom = intro.transform.GetChild(1);

        EngineHost.Step();
        // After one step the top text is 500 to 600 units up and the bottom the same distance
        // down. By 2.1 seconds more the top has reached 0, to one decimal place. After 4.5 seconds
        // more the intro is hidden with the top back above 300.
        Assert.InRange(top.position.y, 500, 600);
        Assert.InRange(bottom.position.y, -600, -500);
        EngineHost.Run(2.1f);
        Assert.Equal(0, top.position.y, 1);
        EngineHost.Run(4.5f);
        Assert.False(intro.activeSelf);
        Assert.True(top.position.y > 300);
    }

    [Fact]
    public void StoryCardScoresZeroToFourCardsAnd200DuringPlayEndsTheGameWithFireworksAndReplay()
    {
        GameWith(2);
        var p = CurP;

        // Removing at zero leaves 0. Five adds stop at four cards: 4 × 10 = 40 with the 10-point
        // stories, shown as "4". One removal then gives 30.
        _ui.RemoveScorePressed();
        Assert.Equal(0, p.GameScore);
        for (int i = 0; i < 5; i++) _ui.AddScorePressed();
        Assert.Equal(40, p.GameScore);
        Assert.Equal("4", _top.AddedCards.text);
        _ui.RemoveScorePressed();
        Assert.Equal(30, p.GameScore);
        Assert.True(TestHost.Playing("tap_car"));

        // 160 + 30 + 10 for one more card makes 200, the amount the test name says ends the game
        // during play.
        p.PreviousScore = 160;
        _ui.AddScorePressed();

        var end = Object.FindObjectOfType<EndGameScreen>();
        Assert.True(end.GetComponent<Animator>().GetBool("ShowScoreOrReplay"));
        EngineHost.Run(3.1f);
        Assert.Equal(p.Name, CarName);
        Assert.Equal(Animator.StringToHash("Winner"), _car.GetComponent<Animator>().playedState);
        Assert.NotEmpty(_fw.GetComponentsInChildren<ParticleSystem>());
        end.ShowReplayScorePanel();
        Assert.Equal("Play again", F<LocalisableTMProUGUI>(end, "_buttonLabel").GetComponent<TextMeshProUGUI>().text);
        // Three children under playerPanelParent with two players.
        Assert.Equal(3, F<RectTransform>(F<ScoreOverview>(end, "_scoreView"), "playerPanelParent").childCount);
    }

    [Fact]
    public void ContinueGivesTheNextPlayerTheTurnDrivesAndLaysTheNextRoadPiece()
    {
        GameWith(3);
        int first = Cur;
        var old = _nav.CurrentPart;
        var end = old.EndPoint.position;

        _ui.ContinuePressed();
        _ui.ContinuePressed();
        // Cur is expected to move exactly one player on, to (first + 1) % 3, after both presses
        // and this direct move.
        _nav.MoveToNextPart(Players[first], null, false);

        Assert.Equal((first + 1) % 3, Cur);
        Assert.True(Nav.turnRight);
        Assert.False(_top.GetComponent<CanvasGroup>().interactable);
        Assert.True(_car.GetComponent<Animator>().GetBool("MoveForward"));
        // Sent by hand here; after it the car shows the current player's name.
        EngineHost.SendMessage(_car.gameObject, "ApplyNextPlayer");
        Assert.Equal(CurP.Name, CarName);
        EngineHost.Run(5.1f);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the passed part was destroyed.
        Assert.True(old == null);
        Assert.Equal(end, LastPiece.transform.position);
        Assert.True((_roads.IsStraight ? _top.GetComponent<CanvasGroup>() : _forkTop.GetComponent<CanvasGroup>()).interactable);
    }

    [Fact]
    public void ForkSideSteersTheCarAndItsProfessionStoryComesOnThatPlayersNextTurn()
    {
        GameWith(3);
        // Takes turns until a fork is laid, giving up after 20 turns; the seed decides when the
        // fork comes.
        for (int i = 0; i < 20 && _roads.IsStraight; i++) Turn();
        Assert.False(_roads.IsStraight);
        int chooser = Cur;
        var fork = F<ForkDirections>(_ui, "_currentForkData");
        var leftEnd = _nav.CurrentFork.Left.EndPoint.position;
        Assert.Equal(fork.LeftLocationKey, F<LocalisableTMProUGUI>(_forkTop, "_leftLabel").GetKey());

        TestHost.Tap(F<Button>(_forkTop, "_leftButton"));
        Assert.False(_forkTop.GetComponent<CanvasGroup>().interactable);
        Turn();

        Assert.True(_car.GetComponent<Animator>().GetBool("MoveLeft"));
        Assert.Equal(leftEnd, LastPiece.transform.position);
        // With three players, two more turns bring the chooser back. Their story must then carry
        // the left side's profession key.
        Turn();
        Turn();
        Assert.Equal(chooser, Cur);
        Assert.Equal(fork.LeftProfessionKey, F<StoryData>(_ui, "_currentStoryData").ProfessionKey);
    }

    [Fact]
    public void TappingABabyPutsItsPegInTheCurrentPlayersCar()
    {
        GameWith(2);
        EngineHost.SendMessage(_car.gameObject, "ApplyNextPlayer");
        var baby = TestHost.Make<BabyClickable>();
        baby.Male = false;
        var collider = baby.gameObject.AddComponent<Collider2D>();

        EngineHost.SendMessage(baby.gameObject, "OnMouseUpAsButton");

        // The Female peg fills slot 1, the first slot after AddPlayers' Male. The car shows peg
        // renderer 1 but not 2, and the baby's collider is switched off.
        Assert.Equal(new[] { PegType.Male, PegType.Female, PegType.None, PegType.None, PegType.None, PegType.None }, CurP.Pegs);
        var pegs = F<SpriteRenderer[]>(_car, "_pegs");
        Assert.True(pegs[1].enabled && !pegs[2].enabled);
        Assert.False(collider.enabled);
    }

    [Fact]
    public void EndOfRoundCountsTheOthersCardsGivesThemToTheRoundWinnerPlusTwentyThenTheNextTurn()
    {
        GameWith(3);
        int w = Cur;
        var others = Enumerable.Range(0, 3).Where(i => i != w).ToArray();

        _gm.EndRound();
        var end = Object.FindObjectOfType<EndGameScreen>();
        var go = end.gameObject;
        EngineHost.Step();
        var cards = F<CountCardsPanel>(end, "_cardsPanel");
        var who = F<TextMeshProUGUI>(cards, "playerLabel");
        Assert.Equal(Players[others[0]].Name, who.text);
        // Five plus taps and one minus tap on card 0 must leave the first other player with a card
        // score of 30.
        TapCard(cards, 0, "plusButton", 5);
        TapCard(cards, 0, "minusButton", 1);
        Assert.Equal(30, Players[others[0]].CardScore);
        end.NextPlayer();
        // SetPlayer is sent by hand to move the counting panel to the second other player.
        EngineHost.SendMessage(go, "SetPlayer");
        Assert.Equal(Players[others[1]].Name, who.text);
        TapCard(cards, 1, "plusButton", 1);
        end.NextPlayer();

        // The round winner collects 30 + 20 = 50 in card points plus a 20-point win bonus. The
        // others' totals are cleared to 0.
        Assert.Equal(new[] { 50, 20 }, new[] { Players[w].CardScore, Players[w].WinScore });
        Assert.All(others, i => Assert.Equal(0, Players[i].TotalScore));
        Assert.Equal(5, F<RectTransform>(F<ScoreOverview>(end, "_scoreView"), "playerPanelParent").childCount);
        end.DismissScoreView();
        // Dismissing adds 50 + 20 = 70 to the winner's PreviousScore and passes the turn on. The
        // end screen is gone within 1.1 seconds.
        Assert.Equal(70, Players[w].PreviousScore);
        Assert.Equal((w + 1) % 3, Cur);
        EngineHost.Run(1.1f);
        Assert.True(go == null);
    }

    [Fact]
    public void RoundEndWith200OrMoreCrownsTheHighestPlayer()
    {
        GameWith(3);
        var others = Enumerable.Range(0, 3).Where(i => i != Cur).ToArray();
        Players[others[0]].PreviousScore = 200;
        // With 200 and 210, others[1] has the highest score, so after the Replay flag the car
        // shows their name in the Winner state.
        Players[others[1]].PreviousScore = 210;

        _gm.EndRound();
        var end = Object.FindObjectOfType<EndGameScreen>();
        EngineHost.Step();
        end.NextPlayer();
        EngineHost.SendMessage(end.gameObject, "SetPlayer");
        end.NextPlayer();
        end.DismissScoreView();

        Assert.True(end.GetComponent<Animator>().GetBool("Replay"));
        EngineHost.Run(1f);
        Assert.Equal(Players[others[1]].Name, CarName);
        Assert.Equal(Animator.StringToHash("Winner"), _car.GetComponent<Animator>().playedState);
    }

    [Fact]
    public void ReplayClearsScoresStopsTheFireworksAndReloadsTheScene()
    {
        GameWith(2);
        // 195 + 10 for one card passes 200 and ends the game with the firework sound playing.
        CurP.PreviousScore = 195;
        _ui.AddScorePressed();
        var end = Object.FindObjectOfType<EndGameScreen>();
        var sound = F<AudioSource>(_fw, "_fireworks");
        Assert.True(sound.isPlaying);

        end.Restart();

        Assert.False(sound.isPlaying);
        Assert.All(Players, p => Assert.Equal(0, p.TotalScore));
        // After one Step the reload has happened: the old GameManager compares equal to null, and
        // both players remain in AppManagerGOL.
        EngineHost.Step();
        Assert.True(_gm == null);
        Assert.Equal("gameOfLife_game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Players.Count);
    }

    [Fact]
    public void SceneryIsRandomisedCameraAndBackgroundFollowTheCarAndTheCarShowsItsName()
    {
        TestHost.Fresh();
        BuildGame(2);
        EngineHost.Step();
        var data = _gm.BackgroundData;
        var water = F<SpriteRenderer[]>(_bg, "WaterItems").Select(r => r.sprite).ToArray();
        // Six distinct water sprites, all taken from the container's eight. Sky sprites come only
        // from the two sky sprites, and at most one specific item is shown.
        Assert.Equal(6, water.Distinct().Count());
        Assert.All(water, s => Assert.Contains(s, data.waterSprites));
        Assert.All(F<SpriteRenderer[]>(_bg, "SkyItems"), r => Assert.Contains(r.sprite, data.skySprites));
        Assert.InRange(F<GameObject[]>(_bg, "SpecificItems").Count(g => g.activeSelf), 0, 1);

        EngineHost.Run(6.1f);
        _ui.ContinuePressed();
        EngineHost.Run(3.1f);
        // The car sprite is moved and FinishedDriving is sent by hand. After 0.1 seconds the car
        // sits at that point, the camera has the same x and y 10 units back, and the scroll offset
        // equals that x and y.
        F<SpriteRenderer>(_car, "_carSprite").transform.position = new Vector3(0, 8, 0);
        EngineHost.SendMessage(_car.gameObject, "FinishedDriving");
        EngineHost.Run(0.1f);
        Assert.Equal(new Vector3(0, 8, 0), _car.transform.position);
        Assert.Equal(new Vector3(0, 8, -10), _cam.transform.position);
        Assert.Equal(new Vector2(0, 8), _scroll.TilingMaterial.mainTextureOffset);

        var balloon = F<GameObject>(_car, "_nameBalloon");
        _car.ShowName();
        Assert.True(balloon.activeSelf);
        // The name balloon shows when ShowName is called and is hidden again within 2.1 seconds.
        EngineHost.Run(2.1f);
        Assert.False(balloon.activeSelf);
    }

    [Fact]
    public void EditorToolsBuildTheNineSliceMeshAndTheForkData()
    {
        TestHost.Fresh();
        var grid = TestHost.Make<ninegrid>();
        var filter = grid.gameObject.AddComponent<MeshFilter>();
        grid.MakeMesh();
        // 16 vertices and 54 indices fit a nine-slice grid: 4 × 4 vertices, and 9 quads × 2
        // triangles × 3 indices.
        Assert.Equal(16, filter.mesh.vertices.Length);
        Assert.Equal(54, filter.mesh.triangles.Length);
        Assert.Equal(new Vector3(-4, 4, 0), filter.mesh.vertices[4]);
        Assert.Equal(new Vector2(0.1f, 0.9f), filter.mesh.uv[4]);

        var data = ScriptableObject.CreateInstance<StoryDataContainer>();
        // GenerateForkData is non-public, so it is invoked through reflection. It must produce ten
        // fork entries, whose random pick pairs a gLocation key with the matching gProfession key
        // and has different left and right locations.
        typeof(StoryDataContainer).GetMethod("GenerateForkData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(data, null);
        var fork = data.RandomForkData;
        Assert.Equal(10, F<List<ForkDirection>>(data, "ForkDatas").Count);
        Assert.Matches("^gLocation[0-9]$", fork.LeftLocationKey);
        Assert.Equal(fork.LeftLocationKey.Replace("Location", "Profession"), fork.LeftProfessionKey);
        Assert.NotEqual(fork.LeftLocationKey, fork.RightLocationKey);
    }
}
