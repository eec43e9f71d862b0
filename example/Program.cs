// Example host: plays the engine's part for the hub's main scene "pelriro_main" and taps the menu
// button of the game named on the command line, as Unity's scene loader and EventSystem would.
using System;
using System.Linq;
using System.Reflection;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        PelriroGames game;
        // With ignoreCase, any casing such as "uno" parses; TryParse also accepts plain numbers
        // such as "42", which IsDefined rejects because no member has that value.
        if (args.Length != 1 || !Enum.TryParse(args[0], true, out game) || !Enum.IsDefined(typeof(PelriroGames), game))
        {
            Console.WriteLine("Unknown game: " + string.Join(" ", args) + ". Known: " + string.Join(", ", Enum.GetNames(typeof(PelriroGames))));
            // Exit code 2 marks a missing, extra or unknown game argument; success returns 0.
            return 2;
        }

        EngineHost.Reset();
        // Every public field of Scenes is read as a static string scene name, so all scenes are
        // registered before the first load.
        EngineHost.SetBuildScenes(typeof(Scenes).GetFields().Select(f => (string) f.GetValue(null)).ToArray());
        MenuButton tapped = null;
        // Subscribed before LoadScene so the handler sees the hub's load; tapped stays null until
        // then.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // Later loads, such as the game's scene after the tap, add nothing.
            if (scene.name != Scenes.PELRIRO_MAIN) return;
            // The hub's main scene: a menu button per game (no confirm dialog), its music and analytics.
            foreach (PelriroGames g in Enum.GetValues(typeof(PelriroGames)))
            {
                var button = new GameObject("Menu " + g).AddComponent<MenuButton>();
                // Sets the private serialized fields the way a scene asset would.
                SetField(button, "_game", g);
                SetField(button, "_showConfirmDialog", false);
                if (g == game) tapped = button;
            }
            SetField(new GameObject("Music").AddComponent<MenuBackgroundMusic>(), "_game", PelriroGames.Pelriro);
            new GameObject("Analytics").AddComponent<PelriroSceneAnalytics>();
        };
        SceneManager.LoadScene(Scenes.PELRIRO_MAIN);
        EngineHost.Run(0.5f);
        Console.WriteLine("Background music: " + AudioManager.Instance.CurrentBackgroundClip);

        ((IPointerClickHandler) tapped).OnPointerClick(new PointerEventData(EventSystem.current));
        // Every playing source on the AudioManager other than its background player is reported as
        // the tap sound.
        var taps = AudioManager.Instance.GetComponents<AudioSource>()
            .Where(s => s != AudioManager.Instance.BackgroundPlayer && s.isPlaying).Select(s => s.clip.name);
        Console.WriteLine("Tap sound: " + string.Join(", ", taps));
        // Ends once the active scene is no longer the hub's main scene, or at the 10 limit.
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != Scenes.PELRIRO_MAIN, 10f);
        EngineHost.Run(0.5f);
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }

    private static void SetField(object target, string name, object value)
    {
        // Walks up the base types because GetField does not return private fields declared on a
        // base class; the most derived match is the one set.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
