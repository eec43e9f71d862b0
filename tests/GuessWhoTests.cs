/*
 * Exercises the GuessWho screens end to end by assembling each screen's objects in code, stepping
 * frames through EngineHost and asserting on the shared GWAppManager state, the active scene and
 * the sounds playing. The builder helpers create a screen's root inactive, add and wire its
 * components (private fields through Set), then activate it and step frames so its setup runs
 * before any assertion. Tests then call screen methods or feed touches, mouse, keys, pointer
 * events and plugin callbacks, and check where the picture, its placement and the stickers end up.
 * Every test calls TestHost.Fresh() before building anything.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.GuessWho;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using Status = Vuforia.TrackableBehaviour.Status;

public class GuessWhoTests
{
    // ---- the objects each scene holds, built as the scene loader would ----

    static GameObject Root(string name)
    {
        // Created inactive so every component and field can be wired first; Unity runs Awake and
        // OnEnable only once the object is activated in Live.
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Activates the wired root and steps two frames, so the screen has started and run its first
    /// updates before a test reads it.
    /// </summary>
    static GameObject Live(GameObject root)
    {
        root.SetActive(true);
        EngineHost.Step();
        EngineHost.Step();
        return root;
    }

    /// <summary> Steps frames until done, for up to 5 s of real time (WWW reads on a pool thread). </summary>
    static bool Await(Func<bool> done)
    {
        // Bounded by real elapsed time rather than frames; the final call to done() lets a
        // condition met on the last step still pass, and gives false after 5 s.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
            EngineHost.Step();
        return done();
    }

    static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Only the position is set, so every other Touch field keeps its default; the crop tests
    /// change touches only by position and count.
    /// </summary>
    static Touch At(float x, float y) { return new Touch { position = new Vector2(x, y) }; }
    /// <summary>
    /// pointerDrag names the object being dropped, which the bin test uses to tell a sticker drop
    /// from any other drop.
    /// </summary>
    static PointerEventData Ptr(float x, float y, GameObject drag = null) { return new PointerEventData(EventSystem.current) { position = new Vector2(x, y), pointerDrag = drag }; }
    /// <summary>
    /// Pivot is the centre and Sprite.Create's default 100 pixels per unit applies, so a 600 by 800
    /// texture gives a 6 by 8 unit sprite.
    /// </summary>
    static Sprite Spr(int w, int h) { return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), Vector2.one / 2); }
    /// <summary>
    /// Vector equality within a 0.001 distance, with both values in the failure message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

    /// <summary>
    /// Normal and Glow are separate sprites so Assert.Same can tell which one a sticker shows;
    /// SpawnCount sets how many stickers one scan adds (two per status in the scan test).
    /// </summary>
    static DecorationSprite Card(int count)
    {
        var card = ScriptableObject.CreateInstance<DecorationSprite>();
        card.Normal = Spr(64, 64);
        card.Glow = Spr(64, 64);
        card.SpawnCount = count;
        return card;
    }

    static TakePicScene TakePic()
    {
        var root = Root("TakePic");
        var scene = root.AddComponent<TakePicScene>();
        // The fitter is added so the test can read the aspect ratio the screen gives the camera
        // preview.
        var preview = TestHost.Add<RawImage>(root);
        preview.gameObject.AddComponent<AspectRatioFitter>();
        var shutter = TestHost.Add<Animator>(root);
        shutter.SetFloat("shutter_blend", 1); // the controller starts with the shutter open
        scene.Set("_preview", preview).Set("_shutter", shutter).Set("_loader", TestHost.Add<Transform>(root, "Loader").gameObject);
        Live(root);
        return scene;
    }

    static TakePictureScreen Capture()
    {
        var root = Root("Capture");
        var s = root.AddComponent<TakePictureScreen>();
        s.topShutter = TestHost.Add<Transform>(root, "Top").gameObject;
        s.bottomShutter = TestHost.Add<Transform>(root, "Bottom").gameObject;
        // Shutter end positions that the snap test expects the shutters to reach, +3 for the top
        // one and -3 for the bottom one.
        s.topShutterTarget = 3;
        s.bottomshutterTarget = -3;
        s.quad = TestHost.Add<UnityEngine.UI.Image>(root, "Quad").gameObject;
        // The quad carries both an Image, which receives the camera snapshot sprite, and a
        // Renderer, whose material receives a photo-roll texture.
        s.quad.AddComponent<Renderer>();
        s.loader = TestHost.Add<Transform>(root, "Loader").gameObject;
        s.VuforiaCamera = TestHost.Add<Camera>(root);
        TestHost.Add<Vuforia.VuforiaBehaviour>(root);
        Live(root);
        return s;
    }

    /// <summary> guessWho_cropPictureScreen for the picture taken: the screen on a canvas, the picture under it at scale 0.75. </summary>
    static CropPictureScreen Crop()
    {
        var canvas = Root("Crop");
        canvas.AddComponent<Canvas>();
        var screen = canvas.AddComponent<CropPictureScreen>();
        // Added as the canvas's only child, which is why CropPicture reaches it with GetChild(0).
        var picture = TestHost.Add<SpriteRenderer>(canvas, "Picture");
        picture.transform.localScale = Vector3.one * 0.75f;
        picture.gameObject.AddComponent<EditPictureTranslation>();
        picture.gameObject.AddComponent<EditPictureRotation>();
        screen.Set("_pictureRenderer", picture).Set("_cropImage", picture.gameObject.AddComponent<GWCropImage>());
        Live(canvas);
        return screen;
    }

    static Transform CropPicture()
    {
        // The picture is stored before Crop() activates the screen, so the screen finds a 600 by
        // 800 album texture when it starts.
        GWAppManager.Singleton.SetPictureTaken(new Picture(new Texture2D(600, 800), PictureType.Album));
        return Crop().transform.GetChild(0);
    }

    /// <summary>
    /// Holds the decorate screen's parts so tests can reach the manager, the name dialog, both
    /// labels and the render camera directly.
    /// </summary>
    class Deco
    {
        public DecoratePictureScreen Screen;
        public GWDecorationManager Manager;
        public Transform Stickers;
        public NameDialog Dialog;
        public TMP_InputField Field;
        public TextMeshProUGUI Label, RenderLabel;
        public SpriteRenderer Picture;
        public Camera RenderCam;

        /// <summary>
        /// Sticker i is the container's child at index i, and that sibling order is the drawing
        /// order the z-order test checks.
        /// </summary>
        public GWDecoration Sticker(int i) { return Stickers.GetChild(i).GetComponent<GWDecoration>(); }
    }

    static Deco Decorate(Picture picture)
    {
        // Must come before Live, because the decorate screen reads the picture taken when it
        // starts.
        GWAppManager.Singleton.SetPictureTaken(picture);
        var root = Root("Decorate");
        var d = new Deco { Screen = root.AddComponent<DecoratePictureScreen>(), Manager = root.AddComponent<GWDecorationManager>() };
        d.Stickers = TestHost.Add<Transform>(root, "Stickers");
        d.Manager._decorationsContainer = d.Stickers;
        d.Manager._decorationPrefab = EngineHost.CreatePrefab("Sticker", typeof(GWDecoration)).GetComponent<GWDecoration>();
        d.Dialog = TestHost.Add<NameDialog>(root);
        // Starts hidden; the album test expects the screen to open it only when the picture has no
        // name.
        d.Dialog.gameObject.SetActive(false);
        d.Field = TestHost.Add<TMP_InputField>(d.Dialog.gameObject);
        d.Label = TestHost.Add<TextMeshProUGUI>(root);
        d.RenderLabel = TestHost.Add<TextMeshProUGUI>(root);
        // Both labels start as "?" so a test can see whether the screen or the dialog wrote a name
        // into them.
        d.Label.text = d.RenderLabel.text = "?";
        d.Picture = TestHost.Add<SpriteRenderer>(root);
        d.RenderCam = TestHost.Add<Camera>(root);
        var mask = TestHost.Add<SpriteMask>(root);
        // 400 by 300 pixels gives a 4 by 3 unit mask; an 800 by 400 camera picture (8 by 4 units)
        // covers it at scale max(4/8, 3/4) = 0.75.
        mask.sprite = Spr(400, 300);
        d.Dialog._decoratePictureScreen = d.Screen;
        d.Dialog._pictureNameLabel = d.Label;
        d.Screen.nameDialog = d.Dialog;
        d.Screen._decorationmanager = d.Manager;
        d.Screen.Set("_pictureMask", mask).Set("_pictureNameLabel", d.Label).Set("_pictureRenderer", d.Picture)
            .Set("_renderNameLabel", d.RenderLabel).Set("_renderCamera", d.RenderCam);
        Live(root);
        return d;
    }

    /// <summary>
    /// A named camera picture, so the name dialog stays closed and the picture is fitted to the
    /// mask rather than placed.
    /// </summary>
    static Deco Named() { return Decorate(new Picture(new Texture2D(800, 400), PictureType.Camera) { Name = "Ann" }); }

    // ---- 1. app start ----

    [Fact]
    public void AppStartClearsTheManagerCopiesTheArDataSetAndLoadsTheSecondScene()
    {
        TestHost.Fresh();
        EngineHost.SetBuildScenes(Scenes.GUESSWHO_INITSCREEN, Scenes.GUESSWHO_MAIN);
        // A picture and a decoration are stored first so the test can see InitScreen clear both.
        GWAppManager.Singleton.SetPictureTaken(new Picture(null, PictureType.Camera));
        GWAppManager.Decorations.Add(new DecorationData(null));

        TestHost.Make<InitScreen>();

        Assert.Null(GWAppManager.Singleton.PictureTaken);
        Assert.Empty(GWAppManager.Decorations);
        // Await rather than a single step, since the scene change follows reads that finish over
        // several frames.
        Assert.True(Await(() => ActiveScene == Scenes.GUESSWHO_MAIN));
        // Both Vuforia data set files must arrive byte for byte from streaming assets into the
        // persistent data path.
        foreach (var file in new[] { "/QCAR/P1303006_Guess_Who_HD_Cards.xml", "/QCAR/P1303006_Guess_Who_HD_Cards.dat" })
            Assert.Equal(File.ReadAllBytes(Application.streamingAssetsPath + file), File.ReadAllBytes(Application.persistentDataPath + file));
    }

    // ---- 2. NatCam capture screen ----

    [Fact]
    public void CameraShotBecomesThePictureAndDecorateOpensWhenTheShutterHasClosed()
    {
        TestHost.Fresh();
        var scene = TakePic();
        var preview = (RawImage)scene.Get("_preview");
        var shutter = (Animator)scene.Get("_shutter");
        Assert.True(preview.gameObject.activeSelf);
        // 1280 by 720 is the camera preview size, so the fitter ratio is about 1.778, compared to
        // three decimals.
        Assert.Equal(1280f / 720, preview.GetComponent<AspectRatioFitter>().aspectRatio, 3);

        scene.PickImageFromCamera();

        var picture = GWAppManager.Singleton.PictureTaken;
        Assert.Equal(PictureType.Camera, picture.Type);
        // The picture keeps the preview's own texture object rather than a copy.
        Assert.Same(preview.texture, picture.Image);
        Assert.Equal(1280, picture.Image.width);
        Assert.True(TestHost.Playing("-camera-slr-autowind-shot_cropped"));
        float start = Time.time;
        Assert.True(EngineHost.RunUntil(() => ActiveScene == Scenes.GUESSWHO_DECORATEPICTURESCREEN, 2));
        // Decorate opens about a quarter second after the shot, once the shutter blend has gone
        // from 1 to 0.
        Assert.InRange(Time.time - start, 0.24f, 0.3f);
        Assert.Equal(0f, shutter.GetFloat("shutter_blend"));
    }

    [Fact]
    public void AlbumPickBecomesThePictureAndOpensCropWhileACancelledPickChangesNothing()
    {
        TestHost.Fresh();
        var scene = TakePic();
        var image = new Texture2D(600, 800);

        scene.PickImageFromAlbum();
        // A cancelled pick must store no picture and load no scene; ActiveScene stays null because
        // nothing has been loaded since the start of the test.
        NPBinding.MediaLibrary.FinishPick(ePickImageFinishReason.CANCELLED, null);
        EngineHost.Step();
        Assert.Null(GWAppManager.Singleton.PictureTaken);
        Assert.Null(ActiveScene);

        scene.PickImageFromAlbum();
        // Confirms that the second pick asked the media library for the album as its source.
        Assert.Equal(eImageSource.ALBUM, NPBinding.MediaLibrary.PendingPick);
        NPBinding.MediaLibrary.FinishPick(ePickImageFinishReason.SELECTED, image);
        EngineHost.Step();
        Assert.Same(image, GWAppManager.Singleton.PictureTaken.Image);
        Assert.Equal(PictureType.Album, GWAppManager.Singleton.PictureTaken.Type);
        Assert.Equal(Scenes.GUESSWHO_CROPPICTURESCREEN, ActiveScene);
    }

    // ---- 3. Vuforia capture screen ----

    [Fact]
    public void SnapClosesTheShuttersStoresTheCameraImageAndOpensDecorate()
    {
        TestHost.Fresh();
        var s = Capture();
        // With the camera stopped, a snap has no effect: a full second later no scene has loaded.
        Vuforia.CameraDevice.Instance.Stop();
        s.onSnap();
        EngineHost.Run(1);
        Assert.Null(ActiveScene);
        Vuforia.CameraDevice.Instance.Start();

        s.onSnap();

        var picture = GWAppManager.Singleton.PictureTaken;
        Assert.Equal(PictureType.Camera, picture.Type);
        Assert.Equal(1280, picture.Image.width);
        var quad = s.quad.GetComponent<UnityEngine.UI.Image>();
        Assert.True(quad.enabled);
        // The quad shows the 1280 by 720 camera frame as a sprite, hence the height of 720.
        Assert.Equal(720, quad.sprite.rect.height);
        Assert.True(EngineHost.RunUntil(() => ActiveScene == Scenes.GUESSWHO_DECORATEPICTURESCREEN, 2));
        Assert.Equal(-3, s.bottomShutter.transform.localPosition.y, 3);
        Assert.Equal(3, s.topShutter.transform.localPosition.y, 3);
    }

    [Fact]
    public void PhotoRollPathBecomesThePictureAndOpensCropWhileAnEmptyPathRestartsTheCamera()
    {
        TestHost.Fresh();
        var s = Capture();

        s.OpenPhotoRoll(null);
        // Opening the photo roll on Android goes through one static Java call; its arguments after
        // the first name this object and the AndroidDone callback.
        var call = AndroidJavaClass.StaticCalls.Last();
        Assert.Equal("com.jalvanor.imagepicker.ImagePicker.requestImage", call.Key);
        Assert.False(Vuforia.CameraDevice.Instance.IsRunning);
        Assert.True(s.loader.activeSelf);
        // The quad is hidden by hand so the empty-path answer can be seen showing it again.
        s.quad.SetActive(false);
        Assert.Equal(new object[] { s.gameObject.name, "AndroidDone" }, call.Value.Skip(1));
        // An empty path means nothing was picked: the camera restarts, the loader hides, the quad
        // returns and no picture is stored.
        EngineHost.SendMessage(s.gameObject, "AndroidDone", "");
        Assert.True(Vuforia.CameraDevice.Instance.IsRunning);
        Assert.False(s.loader.activeSelf);
        Assert.True(s.quad.activeSelf);
        Assert.Null(GWAppManager.Singleton.PictureTaken);

        s.OpenPhotoRoll(null);
        ScreenCapture.CaptureScreenshot("roll.png");
        // A real file path is read asynchronously, hence Await before checking the crop scene and
        // the stored picture.
        EngineHost.SendMessage(s.gameObject, "AndroidDone", Path.Combine(Application.persistentDataPath, "roll.png"));
        Assert.True(Await(() => ActiveScene == Scenes.GUESSWHO_CROPPICTURESCREEN));
        var picture = GWAppManager.Singleton.PictureTaken;
        Assert.Equal(PictureType.Album, picture.Type);
        Assert.Equal(1920, picture.Image.height);
        Assert.Same(picture.Image, s.quad.GetComponent<Renderer>().material.mainTexture);
        // The 1080 by 1920 image keeps its ratio on the quad: width scale 1.5, height scale 1.5 *
        // 1920 / 1080, about 2.667.
        Near(new Vector3(1.5f, 1.5f * 1920 / 1080, 1), s.quad.transform.localScale);
    }

    [Theory]
    [InlineData("OnClickBack", Scenes.GUESSWHO_MAIN)]
    [InlineData("InfoClick", Scenes.GUESSWHO_INSTRUCTIONS)]
    public void CaptureScreenBackAndInfoTapAndLoadTheirScenes(string button, string scene)
    {
        TestHost.Fresh();
        // Back and info both play the tap sound at once and load their scene on the next frame.
        EngineHost.SendMessage(Capture().gameObject, button);
        Assert.True(TestHost.Playing("OVERALL - button tap"));
        EngineHost.Step();
        Assert.Equal(scene, ActiveScene);
    }

    // ---- 4. crop screen ----

    [Fact]
    public void OneTouchOrTheEditorMousePansTheCropPictureAndSaveDataKeepsItsPlacement()
    {
        TestHost.Fresh();
        var t = CropPicture();

        // The first touch only anchors the pan; moving it from (100, 100) to (130, 80) moves the
        // picture by (30, -20).
        Input.SetTouches(At(100, 100));
        EngineHost.Step();
        Near(Vector3.zero, t.position);
        Input.SetTouches(At(130, 80));
        EngineHost.Step();
        Near(new Vector3(30, -20, 0), t.position);
        // While two fingers are down the picture is not panned, even though both fingers move by
        // (10, 10).
        Input.SetTouches(At(0, 0), At(50, 50));
        EngineHost.Step();
        Input.SetTouches(At(10, 10), At(60, 60));
        EngineHost.Step();
        Near(new Vector3(30, -20, 0), t.position);

        // Mouse dragging is only checked with isEditor set; the drag from (0, 0) to (5, 10) adds
        // (5, 10), ending at (35, -10).
        Application.isEditor = true;
        Input.SetTouches();
        Input.SetMouse(new Vector3(0, 0, 0), true);
        EngineHost.Step();
        Input.SetMouse(new Vector3(5, 10, 0), true);
        EngineHost.Step();
        Near(new Vector3(35, -10, 0), t.position);

        var crop = t.GetComponent<GWCropImage>();
        t.localScale = Vector3.one * 2;
        crop.SaveData();
        // SaveData copies the current position and scale into _data, the scale here being the 2
        // just set.
        Near(t.position, crop._data.position);
        Assert.Equal(2, crop._data.scale);
    }

    [Fact]
    public void TwoTouchesOrTheEditorArrowKeysTwistTheCropPictureAndRResetsIt()
    {
        TestHost.Fresh();
        var t = CropPicture();

        // The line between the fingers turns from pointing along x to pointing along y, a 90
        // degree change that the picture follows.
        Input.SetTouches(At(0, 0), At(100, 0));
        EngineHost.Step();
        Input.SetTouches(At(0, 0), At(0, 100));
        EngineHost.Step();
        Assert.Equal(90, t.localEulerAngles.z, 1);

        Application.isEditor = true;
        Input.SetTouches();
        Input.SetKey(KeyCode.RightArrow, true);
        // The arrow keys turn at 60 degrees per second: right for 0.5 s takes 90 to 60, then left
        // for 0.25 s takes it back to 75.
        EngineHost.Run(0.5f);
        Assert.Equal(60, t.localEulerAngles.z, 1);
        Input.SetKey(KeyCode.RightArrow, false);
        Input.SetKey(KeyCode.LeftArrow, true);
        EngineHost.Run(0.25f);
        Assert.Equal(75, t.localEulerAngles.z, 1);

        var crop = t.GetComponent<GWCropImage>();
        crop.SaveData();
        Assert.Equal(75, crop._data.rotation.eulerAngles.z, 1);
        Input.SetKey(KeyCode.LeftArrow, false);
        // R resets the rotation exactly to identity, not just close to it.
        Input.SetKey(KeyCode.R, true);
        EngineHost.Step();
        Assert.Equal(Quaternion.identity, t.localRotation);
    }

    [Fact]
    public void TheCropScreenShowsTheAlbumPictureAndConfirmingPlacesItOnTheDecorateScreen()
    {
        TestHost.Fresh();
        var image = new Texture2D(600, 800);
        TakePic().PickImageFromAlbum();
        NPBinding.MediaLibrary.FinishPick(ePickImageFinishReason.SELECTED, image);
        EngineHost.Step();
        var screen = Crop();
        // The 600 by 800 album image becomes a 6 by 8 unit sprite at 100 pixels per unit.
        Near(new Vector3(6, 8, 0), ((SpriteRenderer)screen.Get("_pictureRenderer")).sprite.bounds.size);

        Input.SetTouches(At(0, 0), At(100, 0));
        EngineHost.Step();
        // The second finger moves from (100, 0) to (86.6, 50), the direction cos 30 by sin 30, so
        // the picture turns 30 degrees.
        Input.SetTouches(At(0, 0), At(86.6f, 50));
        EngineHost.Step();
        // A one-finger move from (100, 100) to (200, 100) then pans the picture by (100, 0).
        Input.SetTouches(At(100, 100));
        EngineHost.Step();
        Input.SetTouches(At(200, 100));
        EngineHost.Step();
        Input.SetTouches();
        screen.Confirm();
        EngineHost.Step();

        Assert.Equal(Scenes.GUESSWHO_DECORATEPICTURESCREEN, ActiveScene);
        // The decorate screen places the cropped album picture at the saved position, angle and
        // the 0.75 scale it had in crop.
        var d = Decorate(GWAppManager.Singleton.PictureTaken);
        Near(new Vector3(100, 0, 0), d.Picture.transform.localPosition);
        Assert.Equal(30, d.Picture.transform.localEulerAngles.z, 1);
        Assert.Equal(0.75f, d.Picture.transform.localScale.x);
    }

    // ---- 5. decorate ----

    [Fact]
    public void ACameraPictureCoversTheMaskItsNameShowsOnBothLabelsAndSavedStickersComeBack()
    {
        TestHost.Fresh();
        var card = Card(1);
        // A decoration already stored in GWAppManager must be rebuilt as a sticker at its saved
        // position when decorate opens.
        GWAppManager.Decorations.Add(new DecorationData(card) { LocalPosition = new Vector3(1, 2, 0) });

        var d = Named();

        // The 800 by 400 camera picture is 8 units wide; a camera picture is fitted to the mask
        // instead of placed, giving scale 0.75.
        Assert.Equal(8, d.Picture.sprite.bounds.size.x);
        Assert.Equal(0.75f, d.Picture.transform.localScale.x, 3);
        Assert.Equal("Ann", d.Label.text);
        Assert.Equal("Ann", d.RenderLabel.text);
        Assert.False(d.Dialog.gameObject.activeSelf);
        Assert.Equal(1, d.Stickers.childCount);
        Assert.Same(card.Normal, d.Sticker(0).SpriteRenderer.sprite);
        Near(new Vector3(1, 2, 0), d.Sticker(0).transform.localPosition);
    }

    [Fact]
    public void AnAlbumPictureTakesItsPlacementAndWithoutANameTheDialogAsksAndConfirmingNamesThePerson()
    {
        TestHost.Fresh();
        // An album picture with no name, carrying the placement that crop would have saved.
        var picture = new Picture(new Texture2D(800, 400), PictureType.Album)
        {
            LocalPosition = new Vector3(1, 2, 0), LocalRotation = Quaternion.Euler(0, 0, 30), LocalScale = 2
        };

        var d = Decorate(picture);

        Near(new Vector3(1, 2, 0), d.Picture.transform.localPosition);
        Assert.Equal(30, d.Picture.transform.localEulerAngles.z, 2);
        Assert.Equal(2, d.Picture.transform.localScale.y);
        Assert.True(d.Dialog.gameObject.activeSelf);
        // The dialog opens with its input field selected, and the label keeps "?" until the name
        // is confirmed.
        Assert.Same(d.Field.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("?", d.Label.text);

        d.Field.text = "Bob";
        // Confirming writes the name into the stored picture and both labels, then hides the
        // dialog.
        d.Dialog.Confirm();

        Assert.Equal("Bob", picture.Name);
        Assert.Equal("Bob", d.Label.text);
        Assert.Equal("Bob", d.RenderLabel.text);
        Assert.False(d.Dialog.gameObject.activeSelf);
    }

    // ---- 6. scanning a sticker card ----

    [Fact]
    public void ScanningAStickerCardHidesTheHintAndSpawnsItsStickersWithTheirSound()
    {
        TestHost.Fresh();
        var d = Named();
        var hint = TestHost.Add<ImageTrackingDialog>(d.Screen.gameObject);
        var card = Card(2);
        // The tracking target gets the card, the hint dialog and the decorate screen it spawns
        // into.
        var target = TestHost.Add<TrackingResult>(d.Screen.gameObject).Set("_decoration", card).Set("_imageTrackingDialog", hint).Set("_decoratePictureScreen", d.Screen);
        EngineHost.Step();
        var trackable = target.GetComponent<Vuforia.TrackableBehaviour>();

        // NOT_FOUND spawns nothing and leaves the hint showing.
        trackable.SetStatus(Status.NOT_FOUND);
        Assert.Equal(0, d.Stickers.childCount);
        Assert.True(hint.gameObject.activeSelf);

        int count = 0;
        // Each found status spawns SpawnCount (2) more stickers, so the count goes 2, 4, 6 and
        // Sticker(5) is the last one spawned.
        foreach (var status in new[] { Status.DETECTED, Status.TRACKED, Status.EXTENDED_TRACKED })
        {
            trackable.SetStatus(status);
            Assert.Equal(count += 2, d.Stickers.childCount);
        }
        Assert.False(hint.gameObject.activeSelf);
        Assert.Same(card, d.Sticker(5).GetDecorationData().DecorationSprite);
        Assert.True(TestHost.Playing("-crowded-happy-mallets-stinger_cropped"));
    }

    // ---- 7. hold and move ----

    [Fact]
    public void PressingAStickerLiftsItWithItsGlowDraggingMovesItAndReleasingSetsItBack()
    {
        TestHost.Fresh();
        var d = Named();
        var card = Card(1);
        d.Screen.AddDecorationPrefabWithData(new DecorationData(card));
        var s = d.Sticker(0);

        // Pressing lifts the sticker to z 1, makes it the current one and shows its glow at 0.75
        // in every colour channel and alpha, with the mask off so it shows outside the picture.
        s.OnPointerDown(Ptr(100, 100));
        Assert.Equal(1f, s.ZPos);
        Assert.Same(s, GWDecoration.CurrentActiveDecoration);
        Assert.Same(card.Glow, s.SpriteRenderer.sprite);
        Assert.Equal(Color.white * 0.75f, s.SpriteRenderer.color);
        Assert.Equal(SpriteMaskInteraction.None, s.SpriteRenderer.maskInteraction);

        var start = s.transform.position;
        s.OnBeginDrag(Ptr(100, 100));
        s.OnDrag(Ptr(300, 500));
        // Dragging moves the sticker by the world distance between the start and current screen
        // points, seen through the render camera.
        Near(start + d.RenderCam.ScreenToWorldPoint(new Vector3(300, 500, 0)) - d.RenderCam.ScreenToWorldPoint(new Vector3(100, 100, 0)), s.transform.position);

        // Releasing restores the normal sprite, white colour and inside-mask clipping, and the
        // sticker stops being active.
        s.OnPointerUp(Ptr(300, 500));
        Assert.Same(card.Normal, s.SpriteRenderer.sprite);
        Assert.Equal(Color.white, s.SpriteRenderer.color);
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, s.SpriteRenderer.maskInteraction);
        Assert.False(s.IsActive);
    }

    // ---- 8. bin ----

    [Fact]
    public void TheBinOpensUnderAHeldStickerAndDroppingDeletesItWithItsSound()
    {
        TestHost.Fresh();
        var d = Named();
        // Two stickers, so deleting one leaves exactly one child and one saved decoration.
        d.Screen.AddDecorationPrefabWithData(new DecorationData(Card(1)));
        d.Screen.AddDecorationPrefabWithData(new DecorationData(Card(1)));
        var lid = TestHost.Add<UnityEngine.UI.Image>(d.Screen.gameObject, "Bin");
        var bin = lid.gameObject.AddComponent<GWBin>();
        bin._openSprite = Spr(8, 8);
        bin._closedSprite = Spr(8, 8);
        var s = d.Sticker(0);

        s.OnPointerDown(Ptr(0, 0));
        // While a sticker is held over the bin the lid opens and the sticker takes _colorDelete;
        // leaving restores both.
        bin.OnPointerEnter(Ptr(0, 0));
        Assert.Same(bin._openSprite, lid.sprite);
        Assert.Equal(bin._colorDelete, s.SpriteRenderer.color);
        bin.OnPointerExit(Ptr(0, 0));
        Assert.Same(bin._closedSprite, lid.sprite);
        Assert.Equal(Color.white, s.SpriteRenderer.color);

        ((IDropHandler)bin).OnDrop(Ptr(0, 0, lid.gameObject));
        ((IDropHandler)bin).OnDrop(Ptr(0, 0, s.gameObject));
        // The frame step lets Unity's deferred Destroy remove the dropped sticker before children
        // are counted.
        EngineHost.Step();

        Assert.Equal(1, d.Stickers.childCount);
        Assert.True(TestHost.Playing("trash"));
        d.Manager.SaveDecorations();
        Assert.Single(GWAppManager.Decorations);
    }

    // ---- 9. order ----

    [Fact]
    public void StickersSpreadTheirZBySiblingIndexKeepingXAndY()
    {
        TestHost.Fresh();
        var d = Named();
        for (int i = 0; i < 4; i++)
            d.Screen.AddDecorationPrefabWithData(new DecorationData(Card(1)) { LocalPosition = new Vector3(i, 7, 9) });
        var first = d.Sticker(0);

        // With four stickers z is index / 4: 0, 0.25, 0.5, 0.75.
        for (int i = 0; i < 4; i++)
            Near(new Vector3(i, 7, i / 4f), d.Sticker(i).transform.localPosition);

        // Moving to front makes the sticker the last sibling, index 3 and z 0.75, and the others
        // shift down, so the new first sticker gets z 0.
        d.Manager.MoveSpriteToFront(first);

        Assert.Same(first, d.Sticker(3));
        Assert.Equal(0.75f, first.transform.localPosition.z);
        Assert.Equal(0f, d.Sticker(0).transform.localPosition.z);
    }

    // ---- 10. share ----

    [Fact]
    public void ShareRendersTheCardForTheShareSheetBehindTheLoadingScreen()
    {
        TestHost.Fresh();
        var d = Named();

        // Share first shows the loading screen and opens the sheet only on the next frame, after
        // rendering.
        d.Screen.ShareImage();
        Assert.True(PelriroNavigation.LoadingScreenExists);
        Assert.Null(NPBinding.Sharing.OpenSheet);
        EngineHost.Step();

        Assert.False(PelriroNavigation.LoadingScreenExists);
        var sheet = NPBinding.Sharing.OpenSheet;
        Assert.Equal("www.playingcards.example/gamefun", sheet.URL);
        // The card is rendered at 2048 by 1536, and afterwards the camera target and the active
        // render texture are both cleared.
        Assert.Equal(2048, sheet.AttachedImage.width);
        Assert.Equal(1536, sheet.AttachedImage.height);
        Assert.Null(d.RenderCam.targetTexture);
        Assert.Null(RenderTexture.active);
        NPBinding.Sharing.Close(eShareResult.CLOSED);

        // In the editor, sharing never opens a sheet.
        Application.isEditor = true;
        d.Screen.ShareImage();
        EngineHost.Step();
        Assert.Null(NPBinding.Sharing.OpenSheet);
    }

    // ---- 11. leave ----

    [Fact]
    public void HomeAndBackToTheCameraAskFirstAndInfoSavesTheStickers()
    {
        TestHost.Fresh();
        var d = Named();
        d.Screen.AddDecorationPrefabWithData(new DecorationData(Card(1)));

        d.Screen.ReturnHome();
        Assert.True(TestHost.Playing("OVERALL - button tap"));
        // Home asks first; answering with its second button is followed by the camera dialog
        // answered with its first, after which the take-picture scene is active with no stickers
        // saved.
        NPBinding.UI.Answer(NPBinding.UI.OpenDialog.Buttons[1]);
        d.Screen.ReturnToTakePicture();
        NPBinding.UI.Answer(NPBinding.UI.OpenDialog.Buttons[0]);
        EngineHost.Step();
        Assert.Equal(Scenes.GUESSWHO_TAKEPICTURESCREEN, ActiveScene);
        Assert.Empty(GWAppManager.Decorations);

        d = Named();
        var card = Card(1);
        d.Screen.AddDecorationPrefabWithData(new DecorationData(card) { LocalPosition = new Vector3(3, 4, 0) });
        // Info, unlike the other two, saves the stickers with their positions before loading the
        // instructions.
        d.Screen.InfoClick();
        EngineHost.Step();
        Assert.Equal(Scenes.GUESSWHO_INSTRUCTIONS, ActiveScene);
        Assert.Same(card, GWAppManager.Decorations.Single().DecorationSprite);
        Assert.Equal(3, GWAppManager.Decorations[0].LocalPosition.x);
    }

    // ---- 12. button visuals, AR camera, first run ----

    [Fact]
    public void ButtonVisualShrinksAPressedButtonUnderAWrapperUnlessItIsNotInteractable()
    {
        TestHost.Fresh();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var go = new GameObject("Share", typeof(RectTransform));
        go.transform.SetParent(canvas.transform);
        new GameObject("Next", typeof(RectTransform)).transform.SetParent(canvas.transform);
        var rect = (RectTransform)go.transform;
        rect.sizeDelta = new Vector2(80, 40);
        rect.localScale = Vector3.one * 2;
        // On its first frame ButtonVisual moves the button into a new wrapper that takes its
        // sibling index 0 and its 80 by 40 size, and centres the button in it.
        var visual = go.AddComponent<ButtonVisual>();
        EngineHost.Step();

        var wrapper = (RectTransform)rect.parent;
        Assert.Same(canvas.transform, wrapper.parent);
        Assert.Equal(0, wrapper.GetSiblingIndex());
        Assert.Equal(new Vector2(80, 40), wrapper.sizeDelta);
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        var scale = rect.localScale;
        visual.OnPointerDown(Ptr(0, 0));
        // Pressing shrinks the button to 0.9 of its scale, releasing restores it, and a
        // non-interactable button ignores the press.
        Near(scale * 0.9f, rect.localScale);
        visual.OnPointerUp(Ptr(0, 0));
        Near(scale, rect.localScale);
        go.GetComponent<Button>().interactable = false;
        visual.OnPointerDown(Ptr(0, 0));
        Near(scale, rect.localScale);
    }

    [Fact]
    public void AnimatedButtonMovesToItsActivePlaceWithItsActiveSpriteWhilePressed()
    {
        TestHost.Fresh();
        var saved = EngineHost.CreatePrefab("Camera", typeof(UnityEngine.UI.Image), typeof(AnimatedButton));
        saved.transform.localPosition = new Vector3(0, 10, 0);
        var pressed = new GameObject("Pressed");
        pressed.transform.SetParent(saved.transform);
        pressed.transform.localPosition = new Vector3(0, 4, 0);
        Sprite active = Spr(8, 8), inactive = Spr(8, 8);
        saved.GetComponent<AnimatedButton>().Set("activePosition", pressed).Set("_spriteToUseWhenActive", active).Set("_imageToUseWhenInactive", inactive);
        // The wired prefab is instantiated so the copy's own setup runs with the prefab's fields.
        var button = UnityEngine.Object.Instantiate(saved).GetComponent<AnimatedButton>();
        var image = button.GetComponent<UnityEngine.UI.Image>();
        EngineHost.Step();

        // While pressed the image takes the active sprite and moves to y 4, the local y of the
        // Pressed child; releasing returns it to y 10 and the inactive sprite.
        button.OnPointerDown(Ptr(0, 0));
        Assert.Equal(4, image.transform.localPosition.y);
        Assert.Same(active, image.sprite);
        button.OnPointerUp(Ptr(0, 0));
        Assert.Equal(10, image.transform.localPosition.y);
        Assert.Same(inactive, image.sprite);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "_shareAndroidButton")]
    [InlineData(RuntimePlatform.IPhonePlayer, "_shareIosButton")]
    public void TheShareButtonShowsItsPlatformsSprite(RuntimePlatform platform, string field)
    {
        TestHost.Fresh();
        // The platform is set before the copy is made, since the copy picks its sprite when it is
        // created.
        Application.platform = platform;
        var saved = EngineHost.CreatePrefab("Share", typeof(UnityEngine.UI.Image), typeof(GWImageSwitcher));
        var sprites = saved.GetComponent<GWImageSwitcher>().Set("_shareAndroidButton", Spr(8, 8)).Set("_shareIosButton", Spr(8, 8));
        var copy = UnityEngine.Object.Instantiate(saved);
        Assert.Same(sprites.Get(field), copy.GetComponent<UnityEngine.UI.Image>().sprite);
    }

    [Fact]
    public void TheArCameraIsCreatedAtStartAndAMissingOneIsOnlyLogged()
    {
        TestHost.Fresh();
        var prefab = EngineHost.CreatePrefab("ARCamera", typeof(Camera));
        // Two instantiators: the one given the prefab creates the clone, and the one without a
        // prefab only logs an error rather than throwing.
        TestHost.Make<ARCameraInstantiator>().arcamera = prefab;
        TestHost.Make<ARCameraInstantiator>();
        EngineHost.Step();
        Assert.Equal("ARCamera(Clone)", UnityEngine.Object.FindObjectOfType<Camera>().name);
        Assert.Contains(Debug.Logged, l => l.Contains("crash on instantiating camera"));
    }

    [Fact]
    public void TheFirstRunScreenMarksItselfShown()
    {
        TestHost.Fresh();
        // The static flag starts true, and a first-run screen clears it after one frame.
        Assert.True(FirstRunScreen.ShowFirstRunscreen);
        TestHost.Make<FirstRunScreen>();
        EngineHost.Step();
        Assert.False(FirstRunScreen.ShowFirstRunscreen);
    }
}
