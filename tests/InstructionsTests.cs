/*
 * Tests the instructions wizard, the card-game tutorial carousel, the instruction screen manager
 * and the tab toggle, each built in code as its scene or prefab holds it. The helpers keep objects
 * inactive, or parent them first, so each component wakes with every field filled. They then feed
 * finger swipes through the pointer handler interfaces, read dot colours back as arrays and count
 * playing swipe sounds on the audio manager. A wizard frame is checked as a triple: animator
 * state, explanation text and which dot is lit.
 */
using System;
using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class InstructionsTests
{
    /// <summary>
    /// On marks the active dot or tab, Off every other.
    /// </summary>
    static readonly Color On = new Color(1, 0, 0), Off = Color.white;

    /// <summary> A UI object, parented before its components are added (so under an inactive parent none wakes yet). </summary>
    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        foreach (var t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Each dot has an Image for its colour and a Button, so a tapped dot can select its frame.
    /// </summary>
    static Button DotPrefab()
    {
        return EngineHost.CreatePrefab("Dot", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    /// <summary> The wizard prefab: animator, explanation label, swiper, skip button, a dot container still holding an editor dot; 3 frames. </summary>
    static AppPlayPanel WizardPrefab()
    {
        TestHost.Make<Camera>("Main Camera");
        var p = EngineHost.CreatePrefab("AppPlay", typeof(RectTransform), typeof(Animator), typeof(AppPlayPanel)).GetComponent<AppPlayPanel>();
        p.Anim = p.GetComponent<Animator>();
        p.FrameExplanation = Ui("Explanation", p.transform, typeof(LocalisableTMProUGUI)).GetComponent<LocalisableTMProUGUI>();
        // Formatted with the 0-based frame index: frame 1 shows appPlay.frame1.
        p.FrameExplanationKey = "appPlay.frame{0}";
        p.Swiper = Ui("Swiper", p.transform, typeof(SwipeDetector)).GetComponent<SwipeDetector>();
        // With this length, Swipe moves of 3 tenths of the screen height count, and the 0.2-tenth
        // move in the end-frame test does not.
        p.Swiper.SwipeLength = 0.1f;
        p.SkipButton = Ui("Skip", p.transform);
        p.DotContainer = (RectTransform)Ui("Dots", p.transform).transform;
        // This editor-time dot is expected to be replaced: AssertFrame requires exactly three
        // dots, all built from DotPrefab.
        Ui("editor dot", p.DotContainer, typeof(Image));
        p.DotPrefab = DotPrefab();
        p.TotalFrames = 3;
        p.DotActiveColor = On;
        p.DotDefaultColor = Off;
        p.Data = ScriptableObject.CreateInstance<InstructionsData>();
        p.Data.SwipeAudio = "Sounds/OVERALL - swipe";
        return p;
    }

    /// <summary> A spawner as a game's scene holds it: blocking image off, the wizard container inside it. </summary>
    static AppPlaySpawner Spawner(string app, AppPlayPanel prefab)
    {
        // The Image starts disabled; the spawner is expected to enable it while its wizard shows.
        var g = Ui("Spawner", null, typeof(Image));
        g.GetComponent<Image>().enabled = false;
        // The wizard container is a child of the spawner, so destroying the spawner takes the
        // wizard with it.
        return g.AddComponent<AppPlaySpawner>().Set("AppPlayName", app).Set("AppPlay", prefab).Set("_wizardContainer", Ui("Wizards", g.transform).transform);
    }

    /// <summary> A finger pressed at the centre and lifted (x, y) world units away, as the EventSystem delivers it. </summary>
    // x and y in tenths of the screen height, given in screen pixels.
    static void Swipe(SwipeDetector s, float x, float y = 0)
    {
        // Press and release share one event whose pressPosition is left at its default, so the
        // move is the position itself; Swipe(s, -3) gives 0.3 screen heights to the left.
        var e = new PointerEventData(EventSystem.current) { position = new Vector2(x, y) * (Screen.height / 10f) };
        ((IPointerDownHandler)s).OnPointerDown(e);
        ((IPointerUpHandler)s).OnPointerUp(e);
    }

    static Color[] Dots(Transform container)
    {
        // Colours of every child in order, so an extra or missing dot shows up as a length
        // mismatch.
        return Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).GetComponent<Image>().color).ToArray();
    }

    static Color[] Lit(int n, int active)
    {
        // Expected dot colours, for example Lit(3, 1) is Off, On, Off.
        return Enumerable.Range(0, n).Select(i => i == active ? On : Off).ToArray();
    }

    static int Swooshes()
    {
        // Counts the audio manager's sources that are currently playing the swipe clip.
        return AudioManager.Instance.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == "OVERALL - swipe");
    }

    static void AssertFrame(AppPlayPanel p, int frame)
    {
        // The animator state is 1-based (Frame1 for frame 0), while the text key and the dot index
        // are 0-based.
        Assert.Equal(Animator.StringToHash("Frame" + (frame + 1)), p.Anim.playedState);
        Assert.Equal("appPlay.frame" + frame, p.FrameExplanation.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(Lit(3, frame), Dots(p.DotContainer));
    }

    static Button Wired(UnityAction action)
    {
        // A plain button wired to the action lets a tap reach it through the UI click path.
        var b = TestHost.Make<Button>();
        b.onClick.AddListener(action);
        return b;
    }

    [Fact]
    public void WizardShowsOncePerAppAndLaterVisitsRemoveTheSpawner()
    {
        TestHost.Fresh();
        var prefab = WizardPrefab();
        var uno = Spawner("Uno", prefab);
        EngineHost.Step();

        // On the first visit the blocking image is turned on, 1 is stored under hasShownWizard_
        // plus the app name, and the wizard is placed under the Wizards container.
        Assert.True(uno.GetComponent<Image>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("hasShownWizard_Uno", 0));
        Assert.Equal("Wizards", uno.GetComponentInChildren<AppPlayPanel>().transform.parent.name);

        var again = Spawner("Uno", prefab);
        var monopoly = Spawner("Monopoly", prefab);
        // A second spawner for an app already shown removes itself within one step, while a
        // different app still gets its wizard.
        EngineHost.Step();

        Assert.True(again == null);
        Assert.NotNull(monopoly.GetComponentInChildren<AppPlayPanel>());
    }

    [Fact]
    public void WizardFramesFollowSwipesButtonsAndDotsWithTheSwipeSound()
    {
        TestHost.Fresh();
        var p = Object.Instantiate(WizardPrefab());
        // The skip button starts hidden and the wizard opens on frame 0.
        EngineHost.Step();
        Assert.False(p.SkipButton.activeSelf);
        AssertFrame(p, 0);

        // A left swipe advances and a right swipe goes back; taps on NextFrame and PreviousFrame
        // change frames too, and the count is 2 after two swipes and two button taps.
        Swipe(p.Swiper, -3);
        AssertFrame(p, 1);
        Assert.Equal(1, Swooshes());
        TestHost.Tap(Wired(p.NextFrame));
        AssertFrame(p, 2);
        TestHost.Tap(Wired(p.PreviousFrame));
        Swipe(p.Swiper, 3);
        AssertFrame(p, 0);
        Assert.Equal(2, Swooshes());
        // Tapping the third dot jumps straight to frame 2.
        TestHost.Tap(p.DotContainer.GetChild(2).GetComponent<Button>());
        AssertFrame(p, 2);
    }

    [Fact]
    public void WizardStaysOnItsEndFramesStillSwooshingAndIgnoresVerticalSwipes()
    {
        TestHost.Fresh();
        var p = Object.Instantiate(WizardPrefab());
        EngineHost.Step();

        // At either end a swipe past the edge keeps the frame but still plays the swoosh, hence 2
        // after two blocked swipes.
        Swipe(p.Swiper, 3);
        AssertFrame(p, 0);
        p.SetFrame(2);
        Swipe(p.Swiper, -3);
        AssertFrame(p, 2);
        Assert.Equal(2, Swooshes());
        // Vertical swipes, and a 0.02 screen-height move that is below the 0.1 length, neither
        // change the frame nor play a sound.
        Swipe(p.Swiper, 0, 3);
        Swipe(p.Swiper, 0, -3);
        Swipe(p.Swiper, -0.2f);
        AssertFrame(p, 2);
        Assert.Equal(2, Swooshes());
    }

    [Fact]
    public void SkipRemovesTheSpawnerWithItsWizardAndRemoveAloneRemovesTheWizard()
    {
        TestHost.Fresh();
        var prefab = WizardPrefab();
        var spawner = Spawner("Uno", prefab);
        EngineHost.Step();
        var wizard = spawner.GetComponentInChildren<AppPlayPanel>();
        var lone = Object.Instantiate(prefab);
        EngineHost.Step();

        // Skip destroys the spawner and the wizard under it, and Remove destroys only the lone
        // wizard; the step lets the destruction finish before the Unity null checks.
        TestHost.Tap(Wired(wizard.Skip));
        TestHost.Tap(Wired(lone.Remove));
        EngineHost.Step();

        Assert.True(spawner == null && wizard == null && lone == null);
    }

    /// <summary> The card-game tutorial: the given number of screens, a scroll view, swiper and dot container. </summary>
    static CardGamePanel Carousel(int screens)
    {
        TestHost.Make<Camera>("Main Camera");
        var g = Ui("CardGame", null);
        // Inactive while wiring, so the panel first wakes with its screens, dots and references
        // set.
        g.SetActive(false);
        var c = g.AddComponent<CardGamePanel>();
        c.ContentContainer = (RectTransform)Ui("Content", g.transform).transform;
        // Each screen is a content child; the dot count and the scroll targets follow this count.
        for (int i = 0; i < screens; i++) Ui("Screen" + i, c.ContentContainer);
        c.DotContainer = (RectTransform)Ui("Dots", g.transform).transform;
        c.Scroll = Ui("Scroll", g.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        c.Swiper = Ui("Swiper", g.transform, typeof(SwipeDetector)).GetComponent<SwipeDetector>();
        c.Swiper.SwipeLength = 0.1f;
        c.DotPrefab = DotPrefab();
        c.DotActiveColor = On;
        c.DotDefaultColor = Off;
        g.SetActive(true);
        return c;
    }

    [Fact]
    public void CarouselSwipesAndDotsScrollSmoothlyBetweenScreens()
    {
        TestHost.Fresh();
        var c = Carousel(3);
        // A leftover scroll position is expected to be reset to the first screen on start.
        c.Scroll.horizontalNormalizedPosition = 0.8f;
        EngineHost.Step();
        Assert.Equal(Lit(3, 0), Dots(c.DotContainer));
        Assert.Equal(0f, c.Scroll.horizontalNormalizedPosition);

        // Dots update at once while the scroll eases: with three screens the targets are 0, 0.5
        // and 1, so halfway through the move from 0 to 0.5 it sits between 0.2 and 0.3, and it
        // arrives by about 1.1 s.
        Swipe(c.Swiper, -3);
        Assert.Equal(Lit(3, 1), Dots(c.DotContainer));
        EngineHost.Run(0.5f);
        Assert.InRange(c.Scroll.horizontalNormalizedPosition, 0.2f, 0.3f);
        EngineHost.Run(0.6f);
        Assert.Equal(0.5f, c.Scroll.horizontalNormalizedPosition);

        // A dot tap eases the same way from 0.5 to 1, near 0.75 at half time.
        TestHost.Tap(c.DotContainer.GetChild(2).GetComponent<Button>());
        EngineHost.Run(0.5f);
        Assert.InRange(c.Scroll.horizontalNormalizedPosition, 0.7f, 0.8f);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, c.Scroll.horizontalNormalizedPosition);
        Assert.Equal(Lit(3, 2), Dots(c.DotContainer));
    }

    [Fact]
    public void CarouselStaysWithinItsFirstAndLastScreens()
    {
        TestHost.Fresh();
        var c = Carousel(3);
        EngineHost.Step();

        // A right swipe on the first screen stays clamped at 0.
        Swipe(c.Swiper, 3);
        EngineHost.Run(1.1f);
        Assert.Equal(0f, c.Scroll.horizontalNormalizedPosition);
        Assert.Equal(Lit(3, 0), Dots(c.DotContainer));

        Swipe(c.Swiper, -3);
        EngineHost.Run(0.5f);
        // Two more left swipes during the scroll go past the last screen and are expected to clamp
        // at 1 with the third dot lit; a right swipe then relights the middle dot at once.
        Swipe(c.Swiper, -3);
        Swipe(c.Swiper, -3);
        EngineHost.Run(1.1f);
        Assert.Equal(1f, c.Scroll.horizontalNormalizedPosition);
        Assert.Equal(Lit(3, 2), Dots(c.DotContainer));
        Swipe(c.Swiper, 3);
        Assert.Equal(Lit(3, 1), Dots(c.DotContainer));
    }

    [Fact]
    public void InstructionPanelSwitchesByAnimatorTrigger()
    {
        TestHost.Fresh();
        var anim = TestHost.Make<Animator>();
        var manager = TestHost.Make<InstructionsScreenManager>().Set("_contentPanelAnimator", anim);

        // ShowPanel sets the named animator bool and leaves the other panel's bool false.
        manager.ShowPanel("ShowRules");

        Assert.True(anim.GetBool("ShowRules"));
        Assert.False(anim.GetBool("ShowVideos"));
    }

    [Fact]
    public void TabToggleFillsItsPanelAndShowsItsActiveLookWhenOn()
    {
        TestHost.Fresh();
        var g = Ui("Tab", null);
        // Inactive while wiring, so the toggle's first wake sees the prefab, the container and
        // both looks.
        g.SetActive(false);
        var t = g.AddComponent<NavigationControlToggle>();
        t.PanelPrefab = EngineHost.CreatePrefab("RulesPanel", typeof(RectTransform), typeof(BasePanel)).GetComponent<BasePanel>();
        t.PanelContainer = Ui("Panels", null);
        // The container already holds an editor panel; on enable it is expected to be replaced,
        // leaving one child, the prefab instance with Unity's (Clone) name.
        Ui("editor panel", t.PanelContainer.transform);
        t.Background = Ui("Background", g.transform, typeof(Image)).GetComponent<Image>();
        t.Text = Ui("Label", g.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.ActiveBackgroundSprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        t.InactiveBackgroundSprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        t.ActiveFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
        t.InactiveFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
        t.ActiveFontColor = On;
        t.InactiveFontColor = Off;
        int activated = 0;
        t.ToggleActivated = new UnityEvent();
        t.ToggleActivated.AddListener(() => activated++);
        g.SetActive(true);

        Assert.Equal(1, t.PanelContainer.transform.childCount);
        Assert.Equal("RulesPanel(Clone)", t.PanelContainer.transform.GetChild(0).name);
        Assert.Same(t.InactiveBackgroundSprite, t.Background.sprite);

        // Turning the tab's Toggle on applies the active sprite, font and colour and fires
        // ToggleActivated once.
        TestHost.Tap(g.GetComponent<Toggle>());
        Assert.Same(t.ActiveBackgroundSprite, t.Background.sprite);
        Assert.Same(t.ActiveFont, t.Text.font);
        Assert.Equal(On, t.Text.color);
        Assert.Equal(1, activated);

        // Turning it off restores the inactive font and colour without firing the event again.
        TestHost.Tap(g.GetComponent<Toggle>());
        Assert.Same(t.InactiveFont, t.Text.font);
        Assert.Equal(Off, t.Text.color);
        Assert.Equal(1, activated);
    }
}
