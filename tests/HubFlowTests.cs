/*
 * Tests the hub's navigation and audio components by opening a scene in a fresh app, attaching a
 * component with its private fields set through Set, and running the engine to check the active
 * scene, the playing clip, the dialog and the loading screen. Open calls TestHost.Fresh before it
 * loads anything, so each test calls it first. Button steps once after adding the component so
 * that it has started before it is tapped. Scene changes are asserted through Reaches, because a
 * load only shows up in the active scene name a frame or more later.
 */
using System;
using System.Globalization;
using System.Linq;
using Firebase.Analytics;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class HubFlowTests
{
    /// <summary> A fresh app with the given scene active. </summary>
    static void Open(string scene)
    {
        TestHost.Fresh();
        SceneManager.LoadScene(scene);
        // One frame lets the loaded scene become the active scene before the test acts on it.
        EngineHost.Step();
    }

    /// <summary> A button of the game in the active scene, started. </summary>
    static T Button<T>(PelriroGames game) where T : TapAudioButton
    {
        // The game is set before the step, so it is in place when the component starts.
        var button = TestHost.Make<T>().Set("_game", game);
        EngineHost.Step();
        return button;
    }

    static bool Reaches(string scene)
    {
        // Polls the active scene name for at most 5 of engine time and returns false on timeout,
        // which makes the surrounding Assert.True fail.
        return EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 5f);
    }

    [Fact]
    public void MenuButtonOfAGameLoadsThatGamesMenuWithItsTapSoundInATurkishCultureToo()
    {
        Open("pelriro_main");
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");

        // With the confirm dialog switched off the tap loads the menu at once, so no dialog is
        // open afterwards.
        try { TestHost.Tap(Button<MenuButton>(PelriroGames.Uno).Set("_showConfirmDialog", false)); }
        finally { CultureInfo.CurrentCulture = culture; }

        Assert.True(TestHost.Playing("uno_button_tap"));
        Assert.Null(NPBinding.UI.OpenDialog);
        Assert.True(Reaches("uno_main"));
    }

    [Fact]
    public void TapButtonPlaysItsGamesTapClipOrTheOverrideGamesAndAGameWithoutOneWarnsInSilence()
    {
        Open("pelriro_main");
        var button = Button<TapAudioButton>(PelriroGames.Scrabble);

        TestHost.Tap(button);
        Assert.True(TestHost.Playing("scrabble_button"));

        EngineHost.Run(1.1f);
        TestHost.Tap(button.Set("_overrideAudio", true).Set("_overrideAudioGame", PelriroGames.Uno));
        Assert.True(TestHost.Playing("uno_button_tap"));
        Assert.False(TestHost.Playing("scrabble_button"));

        EngineHost.Run(1.1f);
        // 99 is not a named member of the enum, so no clip is found, nothing plays, and a warning
        // holding the number is logged.
        TestHost.Tap(button.Set("_overrideAudioGame", (PelriroGames) 99));
        Assert.False(TestHost.Playing(null));
        Assert.Contains("Warning: No tap audio set for: 99", Debug.Logged);
    }

    [Fact]
    public void MenuButtonAsksFirstAndOnlyYesStopsTheMusicAndLoadsTheMenuBehindTheLoadingScreen()
    {
        Open("uno_game");
        var music = AudioManager.Instance.PlayBackgroundAudioFromResource("Sounds/Uno/033405307-kids-rock-2");
        var button = Button<MenuButton>(PelriroGames.Uno);

        TestHost.Tap(button);
        var dialog = NPBinding.UI.OpenDialog;
        // Title, message and buttons are joined into one sequence, so all four texts and their
        // order are checked in one assert.
        Assert.Equal(new[] {"Leave the game?", "Are you sure? The current game will be lost.", "Yes", "No"}, new[] {dialog.Title, dialog.Message}.Concat(dialog.Buttons));
        // After No and half a second, the scene, the music and the absent loading screen must all
        // be unchanged.
        NPBinding.UI.Answer("No");
        EngineHost.Run(0.5f);
        Assert.Equal("uno_game", SceneManager.GetActiveScene().name);
        Assert.True(music.isPlaying);
        Assert.False(PelriroNavigation.LoadingScreenExists);

        TestHost.Tap(button);
        NPBinding.UI.Answer("Yes");
        // Yes stops the music and shows the loading screen at once, before the scene changes;
        // Reaches then waits for the menu.
        Assert.False(music.isPlaying);
        Assert.True(PelriroNavigation.LoadingScreenExists);
        Assert.True(Reaches("uno_main"));
    }

    [Fact]
    public void StartButtonOffersTheFirstRunSceneUntilTheGameHasShownItThenTheGameScene()
    {
        Open("gameOfLife_main");
        // Adds a FirstRunScreen whenever the first-run scene loads; the extra step below lets it
        // run, and after that the same game's start button goes to the game scene.
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name == "gameOfLife_firstrun") TestHost.Make<JalvaNor.Raccoon.Apps.GameOfLife.FirstRunScreen>();
        };

        TestHost.Tap(Button<StartButton>(PelriroGames.GameOfLife));
        Assert.True(Reaches("gameOfLife_firstrun"));
        EngineHost.Step();

        TestHost.Tap(Button<StartButton>(PelriroGames.GameOfLife));
        Assert.True(Reaches("gameOfLife_game"));

        // Twister has not shown its first-run screen yet, so its start button still offers it.
        TestHost.Tap(Button<StartButton>(PelriroGames.Twister));
        Assert.True(Reaches("twister_firstrun"));
    }

    [Theory]
    [InlineData(PelriroGames.Uno, null, "uno_game")]
    [InlineData(PelriroGames.Monopoly, "monopoly_gameScreen", "monopoly_gameScreen")]
    public void StartButtonOfAGameWithoutAFirstRunScreenOrWithAnAlternativeSceneLoadsThatScene(PelriroGames game, string alternative, string scene)
    {
        Open(game.ToStringForLoadScene() + "_main");

        // A null alternative means the start button picks the scene itself, and Uno goes straight
        // to its game scene; a non-null alternative is loaded instead.
        TestHost.Tap(Button<StartButton>(game).Set("_alternativeGameScene", alternative));

        Assert.True(Reaches(scene));
    }

    [Fact]
    public void InstructionsButtonLoadsTheInstructionsAndPreviousSceneButtonGoesBack()
    {
        Open("phase10_main");

        TestHost.Tap(Button<InstructionsButton>(PelriroGames.Phase10));
        Assert.True(Reaches("phase10_instructions"));

        TestHost.Tap(Button<PreviousSceneButton>(PelriroGames.Phase10));
        Assert.True(Reaches("phase10_main"));
    }

    [Fact]
    public void BackAndNextButtonsMoveThroughTheHistoryAndAreInteractableOnlyWhereThereIsSomewhereToGo()
    {
        Open("pelriro_main");
        PelriroNavigation.LoadScene("uno_main");
        Assert.True(Reaches("uno_main"));

        // After one move forward, Back has somewhere to go and Next does not; after going back the
        // two swap.
        var back = TestHost.Make<BackButton>().GetComponent<Button>();
        Assert.True(back.interactable);
        Assert.False(TestHost.Make<NextButton>().GetComponent<Button>().interactable);
        TestHost.Tap(back);
        Assert.True(Reaches("pelriro_main"));

        Assert.False(TestHost.Make<BackButton>().GetComponent<Button>().interactable);
        var next = TestHost.Make<NextButton>().GetComponent<Button>();
        Assert.True(next.interactable);
        TestHost.Tap(next);
        Assert.True(Reaches("uno_main"));
    }

    [Fact]
    public void LoadingScreenCoversASceneLoadAndCanBeShownAndHiddenByHand()
    {
        Open("pelriro_main");

        // Showing the screen twice still leaves one screen, because a single hide is enough to
        // remove it.
        PelriroNavigation.ShowLoadingScreen();
        PelriroNavigation.ShowLoadingScreen();
        EngineHost.Run(1f);
        Assert.True(PelriroNavigation.LoadingScreenExists);
        PelriroNavigation.HideLoadingScreen();
        Assert.False(PelriroNavigation.LoadingScreenExists);
        // LoadingScreenExists turns false at once, but the object is only gone after a frame.
        EngineHost.Step();
        Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingScreen>());

        PelriroNavigation.LoadScene("uno_main");
        Assert.True(PelriroNavigation.LoadingScreenExists);
        EngineHost.Step();
        Assert.Equal("uno_main", SceneManager.GetActiveScene().name);
        // During a load the screen is up before the scene switches, and it must be gone within 0.1
        // of the new scene becoming active.
        Assert.True(EngineHost.RunUntil(() => !PelriroNavigation.LoadingScreenExists, 0.1f));
    }

    [Fact]
    public void MenuMusicStartsUnlessMusicIsPlayingAndGameMusicReplacesIt()
    {
        Open("uno_main");
        var music = AudioManager.Instance.BackgroundPlayer;

        TestHost.Make<MenuBackgroundMusic>().Set("_game", PelriroGames.Uno);
        EngineHost.Step();
        Assert.Equal(Tuple.Create("072691345-fast-kids-rock", 0.6f, true), Tuple.Create(music.clip.name, music.volume, music.isPlaying));
        // A second menu music component does not replace music that is already playing, even for
        // another game.
        TestHost.Make<MenuBackgroundMusic>().Set("_game", PelriroGames.Scrabble);
        EngineHost.Run(2f);
        Assert.Equal(Tuple.Create("072691345-fast-kids-rock", true), Tuple.Create(music.clip.name, music.isPlaying));

        TestHost.Make<GameBackgroundMusic>().Set("_game", PelriroGames.Uno);
        EngineHost.Step();
        Assert.Equal(Tuple.Create("033405307-kids-rock-2", 0.6f, true), Tuple.Create(music.clip.name, music.volume, music.isPlaying));

        // Game music for Monopoly leaves the player stopped instead of continuing the Uno clip.
        TestHost.Make<GameBackgroundMusic>().Set("_game", PelriroGames.Monopoly);
        EngineHost.Step();
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void SceneAnalyticsReportsTheCurrentSceneAndKeepsTheScreenAwakeWhileEnabled()
    {
        Open("pelriro_main");
        PelriroSceneAnalytics analytics = null;
        // Every loaded scene gets its own analytics component, so the menu scene reports its
        // screen name in upper case.
        SceneManager.sceneLoaded += (s, m) => analytics = TestHost.Make<PelriroSceneAnalytics>();

        PelriroNavigation.LoadMenuScene(PelriroGames.Uno);
        Assert.True(Reaches("uno_main"));
        EngineHost.Step();
        Assert.Equal("UNO_MAIN", FirebaseAnalytics.LastScreenName);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        // Disabling the component hands the sleep timeout back to the system setting.
        analytics.enabled = false;
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }
}
