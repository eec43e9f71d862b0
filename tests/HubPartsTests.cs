/*
 * Exercises the shared hub components in a hosted engine: the audio manager's clip playback,
 * fades, mute and background music, a random-clip audio event, themed graphics, the swipe detector
 * and button, and the UI particle mesh bake. Each test starts from TestHost.Fresh and builds only
 * the objects it needs. It drives them through their public members or the EventSystem handler
 * interfaces. It advances time with EngineHost so that start-up, fades and other frame-based
 * behaviour can run before the asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Demo;
using Xunit;

public class HubPartsTests
{
    /// <summary>
    /// Starting colour of every themed graphic; a theme type that leaves the colour alone keeps
    /// this red, which is how ColorType.None is told apart below.
    /// </summary>
    static readonly Color Red = new Color(1, 0, 0, 1);

    /// <summary> A themed component built as a scene holds it: on a graphic of colour red, its type set before Awake, started. </summary>
    static Graphic Themed<TGraphic, TTheme>(string field, object type) where TGraphic : Graphic where TTheme : ThemeColorBase
    {
        var go = new GameObject(typeof(TTheme).Name);
        // Kept inactive until the theme's type is set, so the theme component first wakes at the
        // SetActive(true) below with its field already filled.
        go.SetActive(false);
        var graphic = go.AddComponent<TGraphic>();
        graphic.color = Red;
        go.AddComponent<TTheme>().Set(field, type);
        go.SetActive(true);
        // One step lets the theme apply its colour or font before the caller reads the graphic.
        EngineHost.Step();
        return graphic;
    }

    /// <summary>
    /// Pressed at (fromX, fromY) and now at (toX, toY), in screen pixels; the detector reads the
    /// move from the difference of the two.
    /// </summary>
    static PointerEventData Pointer(float fromX, float fromY, float toX, float toY)
    {
        return new PointerEventData(EventSystem.current) {pressPosition = new Vector2(fromX, fromY), position = new Vector2(toX, toY)};
    }

    [Fact]
    public void AudioManagerPlaysResourceClipsReusesIdleSourcesAndCallsBackWhenAClipEnds()
    {
        TestHost.Fresh();
        var audio = AudioManager.Instance;
        int ended = 0;

        // Only the first clip gets an end callback; the counter records how often the manager
        // reports that clip finishing.
        var tap = audio.PlayAudioFromResource("Sounds/Uno/uno_button_tap", () => ended++);
        var idle = audio.PlayAudioFromResource("Sounds/Uno/big_button_idle");
        EngineHost.Run(0.5f);
        // Started 0.5 s in, while the first two clips still play, so the manager must hand out a
        // third source rather than reuse one.
        var shove = audio.PlayAudioFromResource("Sounds/Uno/uno_shove_in");
        Assert.Equal(3, new[] {tap, idle, shove}.Distinct().Count());
        Assert.True(tap.isPlaying && tap.clip.name == "uno_button_tap");
        // At 1.2 s the tap clip has ended (one callback) while the others may still play, so the
        // next request is expected to reuse the tap clip's now idle source.
        EngineHost.Run(0.7f);
        Assert.Equal(1, ended);
        Assert.Same(tap, audio.PlayAudioFromResource("Sounds/Uno/big_button_tap"));

        audio.PlayAudioFromResource("Sounds/Uno/uno_button_tap", () => ended++);
        // Stopping all audio before the clip ends must not fire its callback: after 2 s the count
        // is still 1.
        audio.StopAudio();
        EngineHost.Run(2f);
        Assert.Equal(1, ended);
        // A missing resource yields null and a logged warning rather than an exception.
        Assert.Null(audio.PlayAudioFromResource("Sounds/none"));
        Assert.Contains("Warning: AudioManager::PlayAudioFromResource - audio resource 'Sounds/none' not found.", Debug.Logged);
    }

    [Fact]
    public void AudioManagerFadesInAndOutMutesAndPlaysAndStopsBackgroundMusic()
    {
        TestHost.Fresh();
        var audio = AudioManager.Instance;
        var source = audio.PlayAudioFromResource("Sounds/Uno/5_seconds_countdown");
        // The volume set before the fade is the level the fade-in is expected to climb back to.
        source.volume = 0.8f;

        // The fade does not start the source within the call; after 0.2 s of a 0.4 s fade the
        // volume should be near half of 0.8, hence the 0.2 to 0.6 range.
        audio.FadeInAudio(source, 0.4f);
        Assert.False(source.isPlaying);
        EngineHost.Run(0.2f);
        Assert.True(source.isPlaying);
        Assert.InRange(source.volume, 0.2f, 0.6f);
        EngineHost.Run(0.3f);
        Assert.Equal(0.8f, source.volume);
        // After the fade-out the source is expected to be destroyed, which Unity's overloaded ==
        // null reports.
        audio.FadeOutAudio(source, 0.2f);
        EngineHost.Run(0.3f);
        Assert.True(source == null);

        // Mute applies both to sources created while it is on and to the background player, and
        // Unmute clears both.
        audio.Mute = true;
        var muted = audio.PlayAudioFromResource("Sounds/Uno/uno_button_tap");
        Assert.True(muted.mute && audio.BackgroundPlayer.mute);
        audio.Unmute();
        Assert.False(muted.mute || audio.BackgroundPlayer.mute);

        var music = audio.PlayBackgroundAudioFromResource("Sounds/START - ambient");
        EngineHost.Run(3f);
        Assert.True(music == audio.BackgroundPlayer && music.isPlaying && music.clip.name == "START - ambient");
        audio.StopBackgroundAudio();
        Assert.False(music.isPlaying);

        // Loads and fades in one call; as with FadeInAudio, the source is not playing until a
        // frame has run.
        var faded = audio.FadeInAudioFromResource("Sounds/Uno/5_seconds_countdown", 0.4f);
        Assert.False(faded.isPlaying);
        EngineHost.Run(0.2f);
        Assert.True(faded.isPlaying && faded.volume < 0.6f);
    }

    [Fact]
    public void SimpleAudioEventPlaysOneOfItsClipsAndNothingWithoutClips()
    {
        TestHost.Fresh();
        var sound = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        sound.clips = new[] {Resources.Load<AudioClip>("Sounds/Uno/big_button_idle"), Resources.Load<AudioClip>("Sounds/Uno/big_button_tap")};
        var source = TestHost.Make<AudioSource>();

        // With two clips the event picks one of them; which one is not asserted.
        sound.Play(source);
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip, sound.clips);

        source.Stop();
        // An empty clip list leaves the stopped source silent rather than failing.
        sound.clips = new AudioClip[0];
        sound.Play(source);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ThemedImagesAndTextTakeTheirColourAndFontFromTheTheme()
    {
        TestHost.Fresh();

        // Expected mapping: None keeps the graphic's own red, Main gives black, Secondary white
        // and Back clear.
        var colours = new[] {ColorType.None, ColorType.Main, ColorType.Secondary, ColorType.Back}.Select(c => Themed<Image, ThemeColorImage>("ColorType", c).color).ToArray();
        // The text theme sets both the colour (white) and the font asset loaded from
        // Fonts/Secondary.
        var text = (TextMeshProUGUI) Themed<TextMeshProUGUI, ThemeColorTMProText>("FontType", FontType.Secondary);

        Assert.Equal(new[] {Red, Color.black, Color.white, Color.clear}, colours);
        Assert.Equal(Color.white, text.color);
        Assert.Same(Resources.Load<TMP_FontAsset>("Fonts/Secondary"), text.font);
    }

    [Fact]
    public void SwipeDetectorRaisesOneSwipeAPressInTheDominantDirectionOnceTheMovePassesTheSwipeLength()
    {
        TestHost.Fresh();
        TestHost.Make<Camera>();
        var panel = new GameObject("Panel");
        panel.AddComponent<RectTransform>();
        var detector = panel.AddComponent<SwipeDetector>();
        detector.SwipeLength = 0.2f;
        var swipes = new List<SwipeDirection>();
        detector.OnSwipe += swipes.Add;
        // The first press moves 60 px right and is expected to stay under the swipe length,
        // raising nothing; the second moves -600 in x and +100 in y, so horizontal dominates and
        // Left is raised.
        EngineHost.Step();

        ((IPointerDownHandler) detector).OnPointerDown(Pointer(500, 1000, 500, 1000));
        ((IPointerUpHandler) detector).OnPointerUp(Pointer(500, 1000, 560, 1000));
        ((IPointerDownHandler) detector).OnPointerDown(Pointer(900, 1000, 900, 1000));
        ((IPointerUpHandler) detector).OnPointerUp(Pointer(900, 1000, 300, 1100));
        detector.OnPointerExit(Pointer(900, 1000, 300, 1100));
        // With autoExecute on, the swipe is expected to fire during the drag: the 700 px drag
        // upward raises Up, and the later downward release adds nothing, so there is one swipe per
        // press.
        detector.autoExecute = true;
        ((IPointerDownHandler) detector).OnPointerDown(Pointer(500, 500, 500, 500));
        detector.OnDrag(Pointer(500, 500, 520, 1200));
        ((IPointerUpHandler) detector).OnPointerUp(Pointer(500, 500, 500, 100));

        Assert.Equal(new[] {SwipeDirection.Left, SwipeDirection.Up}, swipes);
    }

    [Fact]
    public void SwipeButtonReportsThePointerRelease()
    {
        TestHost.Fresh();
        // OnRelease fires on a pointer-up alone, with no press before it.
        var button = TestHost.Make<SwipeButton>();
        int released = 0;
        button.OnRelease += () => released++;

        ((IPointerUpHandler) button).OnPointerUp(Pointer(0, 0, 0, 0));

        Assert.Equal(1, released);
    }

    [Fact]
    public void UIParticlesBakeTheParticleMeshIntoTheGraphicEachFrameAndTheDemoWritesItsScreenshot()
    {
        TestHost.Fresh();
        var renderer = TestHost.Make<ParticleSystemRenderer>();
        // With useTransform on, baked vertices are offset by this position: (0,0,0) becomes
        // (1,2,0) and (1,0,0) becomes (2,2,0).
        renderer.transform.position = new Vector3(1, 2, 0);
        renderer.particleMesh = new Mesh {vertices = new[] {Vector3.zero, new Vector3(1, 0, 0)}};
        var particles = TestHost.Make<UIParticles>();
        particles.particleSystemRenderer = renderer;
        particles.useTransform = true;

        EngineHost.Step();
        Assert.Equal(new[] {new Vector3(1, 2, 0), new Vector3(2, 2, 0)}, particles.populatedMesh.vertices);
        // A changed source mesh is picked up on the next step: (0,1,0) plus the offset gives
        // (1,3,0).
        renderer.particleMesh.vertices = new[] {Vector3.up};
        EngineHost.Step();
        Assert.Equal(new[] {new Vector3(1, 3, 0)}, particles.populatedMesh.vertices);
        var texture = new Texture2D(2, 2);
        particles.texture = texture;
        Assert.Same(texture, particles.mainTexture);

        // A unique temporary persistent data path keeps the screenshot away from real data; the
        // directory is deleted at the end.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hub-" + Guid.NewGuid());
        // The demo Utility component is expected to write its screenshot within one step, at the
        // path it reports.
        TestHost.Make<Utility>();
        EngineHost.Step();
        Assert.True(File.Exists(Utility.GetScreenshotPath()));
        Directory.Delete(Application.persistentDataPath, true);
    }
}
