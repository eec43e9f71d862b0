using System;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Localisation;
using JalvaNor.Platypus.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts;

/// <summary>
///     Designed to navigate between games: Pelriro, MONOPOLY and Game of Life.
/// </summary>
public static class PelriroNavigation
{
    /// <summary>
    /// Holds the last key built by GetScene, e.g. "UNO_MAIN", and not the resolved scene name.
    /// Analytics reports this value.
    /// </summary>
    public static string CurrentSceneName { get; private set; } = "pelriro_main";

    private static string _title;

    private static string _msg;

    private static string _yes;

    private static string _no;

    private static NavigationManager _nav;

    private static AsyncOperation _additiveLoadingScreen;

    private static LoadingScreen _additiveLoadingScreenObj;

    private static string ConfirmDialogTitle
    {
        // Localised once and cached. An empty result is looked up again on the next call.
        get { return string.IsNullOrEmpty(_title) ? (_title = LanguageManager.Instance.GetLocalisedString("msgAreYouSureTitle")) : _title; }
    }

    private static string ConfirmDialogMessage
    {
        get { return string.IsNullOrEmpty(_msg) ? (_msg = LanguageManager.Instance.GetLocalisedString("msgAreYouSure")) : _msg; }
    }

    private static string ConfirmDialogYes
    {
        get { return string.IsNullOrEmpty(_yes) ? (_yes = LanguageManager.Instance.GetLocalisedString("msgYes")) : _yes; }
    }

    private static string ConfirmDialogNo
    {
        get { return string.IsNullOrEmpty(_no) ? (_no = LanguageManager.Instance.GetLocalisedString("msgNo")) : _no; }
    }

    private const string FirstRunScene = "firstrun";
    private const string MenuScene = "main";
    private const string GameScene = "game";
    private const string InstructionsScene = "instructions";
    private const string RootNamespace = "JalvaNor.Raccoon.Apps.";
    private const string FirstRunClass = ".FirstRunScreen";
    private const string FirstRunVar = "ShowFirstRunscreen";

    /// <summary> Access to the current instance of <see cref="NavigationManager"/>; assigns an instance if it doesn't exist. </summary>
    private static NavigationManager _navigation { get { return _nav ?? (_nav = NavigationManager.Instance); } }

    /// <summary> LevelLoader Async. To use to currently loading variables. </summary>
    private static AsyncOperation Async { get; set; }

    /// <summary> Current used assetbundle. Temporary implementation. </summary>
    public static AssetBundle CurrentAssetBundle { get; set; }

    /// <summary> Gets the current scene name with the game performance prefix. </summary>
    private static string GetScene(PelriroGames game, string scene)
    {
        // Builds a field name from the game and the scene type, e.g. Uno with "main" gives
        // "UNO_MAIN".
        string name = game.ToString().ToUpperInvariant() + '_' + scene.ToUpperInvariant();
        // Set before the lookup, so it changes even when the lookup then fails.
        CurrentSceneName = name;
        // GetField returns null when Scenes has no such field, so a game without that scene throws
        // a NullReferenceException here.
        return (string) typeof(Scenes).GetField(name).GetValue(null);
    }

    /// <summary> Retrieves the scene name for the Menu of the specific game. </summary>
    private static string GetMenuScene(PelriroGames game)
    {
        return GetScene(game, MenuScene);
    }

    /// <summary> Retrieves the scene name for playing the specific game. </summary>
    private static string GetGameScene(PelriroGames game)
    {
        return GetScene(game, GameScene);
    }

    /// <summary> Retrieves the scene name for the instructions screens for the specific game </summary>
    private static string GetInstructionsScene(PelriroGames game)
    {
        return GetScene(game, InstructionsScene);
    }

    /// <summary> Converts the <see cref="PelriroGames"/> enumerator to a lower-case first character string.
    /// Used to load game scenes (<see cref="LoadScene(string)"/>.</summary>
    public static string ToStringForLoadScene(this PelriroGames game)
    {
        var str = game.ToString();
        // Lower-cases only the first letter, e.g. "GameOfLife" becomes "gameOfLife".
        return char.ToLowerInvariant(str[0]) + str.Substring(1);
    }
    
    /// <summary> Loads the requested scene, adds it to history (in <see cref="NavigationManager"/>).
    /// Also activates the loading screen for a few seconds. </summary>
    /// <param name="scene"></param>
    public static void LoadScene(string scene)
    {
        // The loading screen is created before the load starts, so it covers the change of scene.
        ShowLoadingScreen();
        LoadSceneAsync(scene);
    }

    /// <summary>
    /// Variable that returns if a loading screen exists or not.
    /// </summary>
    public static bool LoadingScreenExists
    {
        get { return _additiveLoadingScreenObj != null; }
    }
    
    /// <summary> Used to show a loading screen additive to a scene.
    /// <remarks>Only use this when you do not want to load a scene, but still want a loading screen.</remarks>
    /// </summary>
    public static void ShowLoadingScreen()
    {
        // Idempotent: a second call keeps the existing loading screen rather than stacking another
        // one.
        if (_additiveLoadingScreenObj == null)
        {
            _additiveLoadingScreenObj = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        }
    }
    
    /// <summary> Hides an additive loading screen earlier instantiated. </summary>
    public static void HideLoadingScreen()
    {
        if (_additiveLoadingScreenObj != null)
        {
            _additiveLoadingScreenObj.Destroy();
            // Cleared so that LoadingScreenExists reports false and a later Show creates a new
            // screen.
            _additiveLoadingScreenObj = null;
        }
    }

    /// <summary> Loads the game Menu for the specific game. </summary>
    public static void LoadMenuScene(PelriroGames game)
    {
        // Stops the current music so that MenuBackgroundMusic in the new menu starts its own
        // track.
        AudioManager.Instance.BackgroundPlayer.Stop();
        LoadScene(GetMenuScene(game));
    }

    /// <summary> Loads the scene supplied, with the option to load it lazily by setting <code>allowSceneActivation = false</code>. </summary>
    /// <param name="scene">The scene to be loaded.</param> 
    /// <param name="allowSceneActivation">An option to force a second confirmation to actually load the scene.</param>
    public static AsyncOperation LoadSceneAsync(string scene, bool allowSceneActivation = true)
    {
        Async = _navigation.LoadSceneAsync(scene);
        // With false, Unity holds the load just before activation until allowSceneActivation is
        // set to true on the returned operation.
        Async.allowSceneActivation = allowSceneActivation;
        return Async;
    }

    /// <summary> Loads the game Game Scene for the specific game. </summary>
    public static void LoadGameScene(PelriroGames game)
    {
        LoadScene(GetGameScene(game));
    }

    /// <summary>
    /// Loads the game scene which comes after the first run-explanation (so the Game Screen itself).
    /// The audio files played on-click differ per game, and are collected before the new game scene is loaded.
    /// </summary>
    /// <param name="game">The game the user is currently playing</param>
    public static void LoadFirstRunOrGameScene(PelriroGames game, string alternativeGameScene = "")
    {
        var button = GetButtonTapAudioFile(game);

        string scene;
        if (!string.IsNullOrEmpty(alternativeGameScene))
        {
            scene = alternativeGameScene;
        }
        else
        {
            // Builds "<game>_firstrun" while the game's FirstRunScreen.ShowFirstRunscreen is true,
            // else "<game>_game"; a game without a FirstRunScreen class goes to its game scene.
            var firstRun = Type.GetType(RootNamespace + game + FirstRunClass);
            scene = game.ToStringForLoadScene() + GetSceneType(firstRun != null && (bool) firstRun.GetProperty(FirstRunVar).GetValue(null, null));
        } 
        
        LoadScene(scene);
    }

    /// <summary>
    /// Get a complete scene string
    /// </summary>
    /// <param name="getFirstRun">If true, firstrun scene is returned, otherwise the actual game scene is returned</param>
    /// <returns>The scene string</returns>
    private static string GetSceneType(bool getFirstRun)
    {
        // Either "_firstrun" or "_game".
        return '_' + (getFirstRun ? FirstRunScene : GameScene);
    }
    
    /// <summary> Loads the tutorial scene for the specific game. </summary>
    public static void LoadInstructionsScene(PelriroGames game)
    {
        LoadScene(GetInstructionsScene(game));
    }

    /// <summary> Reloads the current scene. </summary>
    public static void ReloadScene()
    {
        //Load scene
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary> Check the current scene; returns true if it is the same as the <param name="sceneName">givel param</param>. </summary>
    public static bool CurrentSceneIs(string sceneName)
    {
        // GetSceneByName only finds loaded scenes. Otherwise its buildIndex is -1, which never
        // matches a valid index.
        return _navigation.SceneIndex == SceneManager.GetSceneByName(sceneName).buildIndex;
    }

    /// <summary> Loads the scene before asking for a confirmation. </summary>
    public static void LoadSceneWithConfirmDialog(string scene)
    {
        ConfirmDialog(() => LoadScene(scene));
    }

    /// <summary> Loads the scene before asking for a confirmation. </summary>
    public static void LoadMenuSceneWithConfirmDialog(PelriroGames game)
    {
        ConfirmDialog(() => LoadMenuScene(game));
    }

    /// <summary> Displays a confirm dialog. Method is only executed fi 'yes' is pressed. Also sets the text to the locales. </summary>
    public static void ConfirmDialog(Action method, string dialogMsgKey = "", params string[] args)
    {
        // An empty dialogMsgKey uses the default "are you sure" message. Otherwise the key is
        // localised and formatted with args.
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(ConfirmDialogTitle,
            string.IsNullOrEmpty(dialogMsgKey) ? ConfirmDialogMessage : KeyWithArgsToString(dialogMsgKey, args), new[] {ConfirmDialogYes, ConfirmDialogNo}, s =>
            {
                // Any answer other than the localised "No" text runs the action.
                if (!s.Equals(ConfirmDialogNo))
                {
                    method();
                }
            });
    }

    /// <summary> Retrieves a string with arguments from a locales-key and arguments. </summary>
    private static string KeyWithArgsToString(string key, params string[] args)
    {
        // An empty key gives an empty message rather than a lookup.
        return !string.IsNullOrEmpty(key) ?  LanguageManager.Instance.GetLocalisedString(key).Format(args) : string.Empty;
    }

    /// <summary>
    /// Retrieves a tap audio filename string from the specific game name, so it may be loaded using the AudioManager.
    /// This is pretty ugly; Games need to set it's own tap audio component. 
    /// </summary>
    /// <param name="game">The game to retrieve the filename for.</param>
    /// <returns></returns>
    private static string GetButtonTapAudioFile(PelriroGames game)
    {
        switch (game)
        {
            case PelriroGames.Monopoly: return "Sounds/OVERALL - button tap";
            case PelriroGames.GameOfLife: return "Sounds/button_GOL";
            case PelriroGames.Twister: return "Audio/btn_TWI";
            case PelriroGames.GuessWho: return "Sounds/OVERALL - button tap";
            case PelriroGames.Pictionary: return "Sounds/Pictionary/1A_20090";
            case PelriroGames.Scrabble: return "Sounds/Scrabble/scrabble_button";
            case PelriroGames.Uno: return "Sounds/Uno/uno_button_tap";
            case PelriroGames.Phase10: return "Sounds/Phase10/phase_10_button";
            case PelriroGames.Pelriro: return "Sounds/overall_button_tap";
            // Games not listed get no tap sound. PlayTapAudio then returns null instead of
            // playing.
            default:
                Debug.LogWarning("No tap audio set for: " + game.ToString());
                return string.Empty;
        }
    }

    /// <summary> Retrieves the tap audio for the specific <see cref="PelriroGames"/> and plays it. </summary>
    public static AudioSource PlayTapAudio(PelriroGames game)
    {
        var audio = GetButtonTapAudioFile(game);
        return !string.IsNullOrEmpty(audio) ? AudioManager.Instance.PlayAudioFromResource(audio) : null;
    }

    /// <summary>
    /// Retrieves background music name for the game menu, and plays it.
    /// This is pretty ugly; Games need to set it's own background music component. 
    /// </summary>
    public static void PlayMenuBackgroundMusic(PelriroGames game)
    {
        // Leaves running music alone, so menu music carries on between menu scenes instead of
        // restarting.
        if (!AudioManager.Instance.BackgroundPlayer.isPlaying)
        {
            var bgm = GetMenuBackgroundMusic(game);
            if (string.IsNullOrEmpty(bgm))
                return;
            PlayBackgroundMusic(bgm);
        }
    }

    /// <summary>
    /// Gets the file for the menu music for a certain game
    /// </summary>
    /// <param name="game">Game to load menu music from</param>
    /// <returns>Filename of the menu music</returns>
    private static string GetMenuBackgroundMusic(PelriroGames game)
    {
        switch (game)
        {
            case PelriroGames.Monopoly: return "Sounds/START - ambient";
            case PelriroGames.GameOfLife: return "Sounds/ambient_soundtrack_GOL";
            case PelriroGames.Twister: return "Audio/soundtrack_TWI";
            case PelriroGames.Pictionary: return "Sounds/Pictionary/078597698-having-fun"; //Menu
            case PelriroGames.Scrabble: return "Sounds/Scrabble/059871331-happy-pop-rock"; // Menu
            case PelriroGames.Uno: return "Sounds/Uno/072691345-fast-kids-rock"; //Menu
            case PelriroGames.Phase10: return "Sounds/Phase10/050354175-mission"; //Menu
            case PelriroGames.Pelriro: return "Sounds/054644107-happy-go-lucky-upbeat-upliftin";
            default:
                Debug.LogWarning("No background music set for: " + game.ToString());
                return string.Empty;
        }
    }

    /// <summary>
    /// Retrieves background music name for the game in play, and plays it.
    /// This is pretty ugly; Games need to set it's own background music component. 
    /// </summary> 
    public static void PlayGameBackgroundMusic(PelriroGames game)
    {
        // Always replaces the current track, even when it is already game music.
        if (AudioManager.Instance.BackgroundPlayer.isPlaying)
        {
            AudioManager.Instance.BackgroundPlayer.Stop();
        }
        
        var bgm = GetGameBackgroundMusic(game);
        if (string.IsNullOrEmpty(bgm))
            return;
        PlayBackgroundMusic(bgm);
    }

    /// <summary>
    /// Gets the file for the menu music for a certain game
    /// </summary>
    /// <param name="game">Game to load menu music from</param>
    /// <returns>Filename of the menu music</returns>
    private static string GetGameBackgroundMusic(PelriroGames game)
    {
        switch (game)
        {
            case PelriroGames.Pictionary: return "Sounds/Pictionary/010921240-acoustic-guitars-7"; //Game
            case PelriroGames.Scrabble: return "Sounds/Scrabble/055613082-slow-chilled-jazzy-blues-band"; //Game
            case PelriroGames.Uno: return "Sounds/Uno/033405307-kids-rock-2"; //Game
            case PelriroGames.Phase10: return "Sounds/Phase10/075994489-jazz-club-smooth-double-bass-h"; //Game
            // Only the four listed games have game music. Any other game gets none, and
            // PlayGameBackgroundMusic then returns with the previous music stopped.
            default:
                return string.Empty;
        }
    }

    /// <summary> Play the background music of a game and apply a volume. </summary>
    /// <remarks>Consider unifying the background music volume for all assets.</remarks>
    private static void PlayBackgroundMusic(string music)
    {
        AudioManager.Instance.PlayBackgroundAudioFromResource(music);
        // Volume is set after playback starts, so every background track plays at 0.6 regardless
        // of earlier settings.
        AudioManager.Instance.BackgroundPlayer.volume = 0.6f;
    }
}
