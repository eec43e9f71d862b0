/*
 * Exercises the uno game's big button through a scene assembled in code. Build wires an UnoGame to
 * a direction pair, the button, its action text and a timer fill, then each test advances time
 * with EngineHost and taps with TestHost. Assertions check animations by name, which child of the
 * button is shown, and the localisation key and arguments on the action text. PressUntil keeps
 * tapping until the game's own choice lands on a wanted action.
 */
using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UnoTests
{
    private UnoGame _game;
    private Button _button;
    private LocalisableTMProUGUI _text;
    private Image _timer;

    /// <summary> The uno_game scene: the big button (plain face as child 0, the action text), the direction pair and the timer. </summary>
    private void Build()
    {
        TestHost.Fresh();
        var direction = new GameObject("Direction").transform;
        new GameObject("A").transform.SetParent(direction);
        new GameObject("B").transform.SetParent(direction);
        // Moves child A one unit up so the two direction children sit at different positions.
        direction.GetChild(0).position = Vector3.up;
        _button = TestHost.Make<Button>("BigButton");
        new GameObject("Face").transform.SetParent(_button.transform);
        var textObject = new GameObject("Text");
        // The text starts inactive; the tests read its activeSelf to tell a shown action from the
        // idle face.
        textObject.SetActive(false);
        textObject.transform.SetParent(_button.transform);
        _text = textObject.AddComponent<LocalisableTMProUGUI>();
        _timer = TestHost.Make<Image>("Fill");
        _timer.transform.SetParent(new GameObject("Timer").transform);
        var host = new GameObject("Uno");
        // The host stays inactive until every field is set, so the component's Awake runs only
        // once they are in place.
        host.SetActive(false);
        _game = host.AddComponent<UnoGame>().Set("_direction", direction).Set("_bigButt", _button).Set("_buttText", _text).Set("_timerImage", _timer);
        _button.onClick.AddListener(_game.PressButton);
        host.SetActive(true);
    }

    private string Key { get { return _text.GetKey(); } }

    /// <summary> Presses until the text shows an action whose key starts with the prefix. </summary>
    private void PressUntil(string prefix)
    {
        // Taps alternate between idle and an action, so an unwanted action is tapped away and the
        // next tap picks again; 400 taps bound the loop, and the assert below fails if the prefix
        // never showed.
        for (var i = 0; i < 400 && !(_text.gameObject.activeSelf && Key.StartsWith(prefix)); i++)
            TestHost.Tap(_button);
        Assert.StartsWith(prefix, Key);
    }

    [Fact]
    public void BigButtonDropsInNudgesWhileIdleAndAlternatesBetweenIdleAndAnAction()
    {
        Build();
        EngineHost.Step();
        Assert.True(TestHost.Playing("uno_shove_in"));
        Assert.False(_button.interactable);
        EngineHost.Run(1.3f);
        Assert.True(_button.interactable);
        Assert.True(EngineHost.RunUntil(() => TestHost.Playing("big_button_idle"), 3.1f));

        TestHost.Tap(_button);
        Assert.True(TestHost.Playing("big_button_tap"));
        Assert.True(_text.gameObject.activeSelf);
        Assert.False(_button.transform.GetChild(0).gameObject.activeSelf);
        // Accepts action keys 00 through 14.
        Assert.Matches(@"^uno\.game\.action\.(0\d|1[0-4])", Key);
        // The shown text must differ from the key, so the key was resolved to a localised string.
        Assert.NotEqual(Key, _text.GetComponent<TextMeshProUGUI>().text);
        EngineHost.Run(1.1f);
        // While an action is showing, the idle animation must not return on its own.
        Assert.False(EngineHost.RunUntil(() => TestHost.Playing("big_button_idle"), 4f));

        TestHost.Tap(_button);
        Assert.False(_text.gameObject.activeSelf);
        Assert.True(_button.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => TestHost.Playing("big_button_idle"), 3.1f));
    }

    [Fact]
    public void DrawActionShowsOneToSixCardsWithThePluralKeyAboveOne()
    {
        Build();
        EngineHost.Run(1.3f);
        // Indexed by card count; over 40 draw rounds every count from 1 to 6 is expected to
        // appear, and 0 never.
        var counts = new bool[7];
        for (var round = 0; round < 40; round++)
        {
            PressUntil("uno.game.action.00");
            var n = int.Parse(_text.GetArgs()[0]);
            counts[n] = true;
            // For example n = 3 gives the plural key and "Everyone draws 3 cards".
            Assert.Equal(n > 1 ? "uno.game.action.00.plural" : "uno.game.action.00", Key);
            Assert.Equal("Everyone draws " + n + (n > 1 ? " cards" : " card"), _text.GetComponent<TextMeshProUGUI>().text);
            // Back to idle so the next round starts from the plain face.
            TestHost.Tap(_button);
        }
        Assert.True(counts.Skip(1).All(c => c));
        Assert.False(counts[0]);
    }

    [Fact]
    public void TimerActionCountsDownFiveSecondsToTimeUpAndAPressCancelsIt()
    {
        Build();
        EngineHost.Run(1.3f);
        var rect = (RectTransform)_text.transform;
        var rest = rect.sizeDelta;
        PressUntil("uno.game.action.14");
        Assert.True(_timer.transform.parent.gameObject.activeSelf);
        // The timer action resizes the text away from its resting size.
        Assert.NotEqual(rest, rect.sizeDelta);
        EngineHost.Run(1.3f);
        Assert.True(TestHost.Playing("5_seconds_countdown"));
        // Compared to one decimal place: full at the start, half after 2.5 of the five seconds.
        Assert.Equal(1f, _timer.fillAmount, 1);
        EngineHost.Run(2.5f);
        Assert.Equal(0.5f, _timer.fillAmount, 1);
        // About 2.5 seconds remain, so 2.6 leaves a little slack.
        Assert.True(EngineHost.RunUntil(() => Key == "uno.game.timeup", 2.6f));
        Assert.Equal("Time's up! Draw two cards", _text.GetComponent<TextMeshProUGUI>().text);
        Assert.False(_timer.transform.parent.gameObject.activeSelf);
        Assert.Equal(rest, rect.sizeDelta);

        TestHost.Tap(_button);
        PressUntil("uno.game.action.14");
        EngineHost.Run(2f);
        TestHost.Tap(_button);
        Assert.False(_timer.transform.parent.gameObject.activeSelf);
        Assert.Equal(rest, rect.sizeDelta);
        // Well past five seconds with the key unchanged shows the tap cancelled the countdown
        // before time-up.
        EngineHost.Run(6f);
        Assert.Equal("uno.game.action.14", Key);
    }
}
