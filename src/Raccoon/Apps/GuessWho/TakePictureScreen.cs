/*
 * Captures a picture either from the Vuforia AR camera or from an Android photo-picker plugin,
 * stores it as the app's current picture and navigates on. Start clears the old picture and hooks
 * OnTrackablesUpdated, which registers the camera pixel format once so camera images become
 * readable. A snap renders the Vuforia camera into a texture, shows it on the quad and animates
 * the shutters before loading the decorate scene. A photo-roll pick stops the camera, waits for
 * the plugin to call AndroidDone by name, loads the file as a texture and goes to the crop scene,
 * while a cancel restarts the camera.
 */
using System.Collections;
using System.IO;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.Monopoly;
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    public class TakePictureScreen : MonoBehaviour {
        string deviceName;
        bool m_RegisteredFormat = false;
        public GameObject topShutter;
        public GameObject bottomShutter;
        /// <summary>
        /// Local y positions the shutters move to when a snapshot is taken.
        /// </summary>
        public float topShutterTarget;
        public float bottomshutterTarget;
        public GameObject quad;
        public GameObject bgPlane;
        private bool _dontShowQuad = false;
        public GameObject loader;
        private bool _fromPhotoroll = false;
        public Camera VuforiaCamera;
        /// <summary>
        /// TakeSnapshot asks for images in this format, the same one registered in
        /// OnTrackablesUpdated.
        /// </summary>
        private Vuforia.Image.PIXEL_FORMAT m_PixelFormat = Vuforia.Image.PIXEL_FORMAT.RGB888;
        bool m_LogInfo = true;
        void Start() {
            Debug.Log("Started Track PictureScreen");
            GWAppManager.Singleton.ClearPictureTaken();
            var vuforiaBehavior = FindObjectOfType(typeof(VuforiaBehaviour)) as VuforiaBehaviour;
            if(vuforiaBehavior) {
                // Without a VuforiaBehaviour in the scene the frame format is never registered
                // here.
                vuforiaBehavior.UpdateEvent += OnTrackablesUpdated;
            }
            loader.SetActive(false);
        }

        void OnApplicationPause(bool paused) {
        }

        protected void OnEnable() {
        }

        protected void OnDisable() {
        }

        void OnDestroy() {
        }

        /*Takes a capture through the Vuforia camera and presents it in a quad.*/
        void TakeSnapshot() {
            _fromPhotoroll = false;
            AudioManager.Instance.PlayAudioFromResource("Sounds/-camera-slr-autowind-shot_cropped");

            Vuforia.CameraDevice cam = Vuforia.CameraDevice.Instance;
            // Returns null when no image of this format is available, for example before
            // OnTrackablesUpdated has registered the format.
            Vuforia.Image cameraImage = cam.GetCameraImage(m_PixelFormat);

            if(cameraImage == null) {
                Debug.Log(m_PixelFormat + " image is not available yet");
            }
            else {
                // The render target takes the camera image's size with a 24-bit depth buffer, so
                // the readback below matches it pixel for pixel.
                RenderTexture rt = new RenderTexture(cameraImage.Width, cameraImage.Height, 24);

                VuforiaCamera.targetTexture = rt;
                VuforiaCamera.Render();

                Debug.Log("setting snap to W" + cameraImage.Width + " H" + cameraImage.Height);

                Texture2D tex = new Texture2D(cameraImage.Width, cameraImage.Height);

                // ReadPixels copies from the active render texture, so rt is made active first;
                // Apply then uploads the copied pixels.
                RenderTexture.active = rt;
                tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
                tex.Apply();
                // The camera and later reads go back to the screen, and rt is freed.
                VuforiaCamera.targetTexture = null;
                RenderTexture.active = null;
                Destroy(rt);

                GWAppManager.Singleton.SetPictureTaken(new Picture(tex, PictureType.Camera));

                Debug.Log("new picture has been set");

                UnityEngine.UI.Image img = quad.GetComponent(typeof(UnityEngine.UI.Image)) as UnityEngine.UI.Image;
                // The pivot (0,0) puts the sprite's origin at its lower-left corner.
                Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                img.sprite = s;
                img.enabled = true;
            }
        }

        public void OnTrackablesUpdated() {
            /*Called by Vuforia after each frame update. Used to set camera pixel format*/
            VuforiaRenderer.VideoBGCfgData config = VuforiaRenderer.Instance.GetVideoBackgroundConfig();
            if(!m_RegisteredFormat) {
                // The flag makes the format register on the first update only, not on every frame.
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                m_RegisteredFormat = true;
                Debug.Log("Frame format set");
            }
        }

        /*Move the covershutter up and down, onComplete move to next scene, takeSnapshot(). */
        public void onSnap() {
            // The snapshot is taken straight away. Without a camera frame no picture is set, so the
            // shutters stay open and the decorate scene is not loaded.
            TakeSnapshot();
            if(GWAppManager.Singleton.PictureTaken == null) {
                return;
            }
            iTween.MoveTo(topShutter, iTween.Hash("time", 0.5f, "y", topShutterTarget, "easetype", iTween.EaseType.linear, "islocal", true));
            // Only the bottom tween carries the completion callback, so NextScene runs once;
            // iTween calls it by name on this game object, so renaming the method breaks the scene
            // change.
            iTween.MoveTo(bottomShutter, iTween.Hash("time", 0.5f, "y", bottomshutterTarget, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "NextScene"));
        }

        void NextScene() {
            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_decoratePictureScreen");
        }

        public void OnClickBack() {
            AudioManager.Instance.PlayAudioFromResource("Sounds/OVERALL - button tap");

            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_main");
        }

        public void InfoClick() {
            AudioManager.Instance.PlayAudioFromResource("Sounds/OVERALL - button tap");

            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_instructions");
        }

        /*Callback image picker. Stops Vuforia and opens the image picker for photoroll images.
        receives a filepath as soon as the picker is done.*/
        public void OpenPhotoRoll(Button sender) {
            CameraDevice cameraDevice = Vuforia.CameraDevice.Instance;
            // The camera stays stopped until HandleimagePickerCancelledEvent restarts it, which is
            // why a cancel or an unreadable file goes through that handler.
            cameraDevice.Stop();
            _fromPhotoroll = true;
            loader.SetActive(true);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass imagePicker = new AndroidJavaClass("com.jalvanor.imagepicker.ImagePicker");
            // The plugin gets this object's name and "AndroidDone" as the method to call back with
            // the chosen path, so both names must stay as they are; these Java classes exist only
            // in an Android build.
            imagePicker.CallStatic("requestImage", currentActivity, gameObject.name, "AndroidDone");
        }

        public void AndroidDone(string message) {
            Debug.Log("received message: " + message);
            // An empty or null message means no image was picked.
            if(string.IsNullOrEmpty(message)) {
                HandleimagePickerCancelledEvent();
            }
            else {
                _fromPhotoroll = true;
                StartCoroutine(ImageToTexture(Path.Combine("file://", message)));
            }
        }

        IEnumerator ImageToTexture(string path) {
            // The 4x4 size is a placeholder; LoadImageIntoTexture resizes the texture to the
            // loaded image.
            var tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
            Debug.Log("trying to read image from path: " + path);
            WWW www = new WWW("file://" + path);
            yield return www;

            // A file that cannot be read is taken as a cancelled pick.
            if(!string.IsNullOrEmpty(www.error)) {
                HandleimagePickerCancelledEvent();
                yield break;
            }
            www.LoadImageIntoTexture(tex);
            HandleTextureLoaded(tex);
        }

        void HandleimagePickerChoseImageEvent(string obj) {
            if(obj.Equals("canceled") || obj.Equals(string.Empty)) {
                HandleimagePickerCancelledEvent();
            }
            _fromPhotoroll = true;
            Debug.Log("--Image picker picked : " + obj);

            AudioManager.Instance.PlayAudioFromResource("Sounds/OVERALL - button tap");
        }

        void HandleimagePickerCancelledEvent() {

            CameraDevice cameraDevice = Vuforia.CameraDevice.Instance;
            // Restarts the camera stopped in OpenPhotoRoll, brings the quad back and hides the
            // loader shown there.
            cameraDevice.Start();
            _fromPhotoroll = false;
            Debug.Log("Image picker cancelled");
            quad.SetActive(true);
            _dontShowQuad = false;
            loader.SetActive(false);
        }

        void HandleTextureLoadFailed(string error) {
            Debug.Log("ERROR : " + error);
        }

        /*Called once the image has been loaded. Sets the texture of the picture quad according to its
        aspect ratio, and moves on to the next scene.*/
        void HandleTextureLoaded(Texture2D texture) {
            Screen.fullScreen = true;
            Debug.Log("--Got new texture.");
            // The quad keeps a width of 1.5 and takes its height from the aspect ratio: a
            // 1600x1200 image gives 1.333 and a height of 1.125.
            float aspectRatio = 1f * texture.width / texture.height;
            quad.transform.localRotation = Quaternion.identity;
            quad.transform.localScale = new Vector3(1.5f, (1.5f / aspectRatio), 1f);

            quad.GetComponent<Renderer>().material.mainTexture = texture;

            GWAppManager.Singleton.SetPictureTaken(new Picture(texture, _fromPhotoroll ? PictureType.Album : PictureType.Camera));

            // Album pictures go to the crop scene first; camera pictures go straight to
            // decoration.
            if(_fromPhotoroll) {
                JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_cropPictureScreen");
            }
            else {
                JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_decoratePictureScreen");
            }
        }
    }
}
