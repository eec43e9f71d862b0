using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.CommonAssets.Scripts.UnityComponents;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HubFlowTests
{
    [Fact]
    public void MenuButtonOfAGameLoadsThatGamesMenuWithItsTapSound()
    {
        TestHost.Fresh();
        SceneManager.LoadScene("pelriro_main");
        EngineHost.Step();
        var button = TestHost.Make<MenuButton>().Set("_game", PelriroGames.Uno).Set("_showConfirmDialog", false);
        EngineHost.Step();

        TestHost.Tap(button);

        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "uno_button_tap");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "uno_main", 5f));
    }
}
