/*
 * Shows a live device-camera preview and lets the user either pick an album image or snap a frame,
 * storing the result as the app's current picture before switching scenes. The preview stays
 * hidden until the camera's start event supplies a texture, and OnDestroy unsubscribes and
 * releases the camera. A snap closes the animated shutter while the next scene loads in the
 * background, and that scene may only activate once the shutter coroutine finishes.
 */
using System.Collections;
using JalvaNor.Raccoon.Apps.Monopoly;
using Jalvanor.Thylacine.Commons.Managers;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    public class TakePicScene : MonoBehaviour {
        [SerializeField] private RawImage _preview;
        [SerializeField] private Animator _shutter;
        [SerializeField] private GameObject _loader;

        private Coroutine _shutterCoroutine;
        private AsyncOperation _loading;

        private void Awake() {
            _preview.gameObject.SetActive(false);
        }

        private void Start() {
            GWAppManager.Singleton.ClearPictureTaken();

            InitializeNatCam();

            SetLoaderActive(false);
        }

        private void OnDestroy() {
            DeinitializeNatCam();
        }

        private void InitializeNatCam() {
            // The editor gets the front camera and a device the rear one.
            NatCam.Camera = Application.isEditor ? DeviceCamera.FrontCamera : DeviceCamera.RearCamera;
            NatCam.Play();

            NatCam.OnStart += NatCamOnStart;
            NatCam.OnFrame += NatCamOnFrame;
        }
        private void DeinitializeNatCam() {
            NatCam.OnStart -= NatCamOnStart;
            NatCam.OnFrame -= NatCamOnFrame;
            NatCam.Release();
        }

        private void NatCamOnStart() {
            _preview.texture = NatCam.Preview;
            // Multiplying by 1f forces float division, so a 1280x720 preview gives 1.777 rather
            // than 1.
            _preview.GetComponent<AspectRatioFitter>().aspectRatio = 1f * NatCam.Preview.width / NatCam.Preview.height;

            _preview.gameObject.SetActive(true);
        }
        private void NatCamOnFrame() { }

        public void PickImageFromAlbum() {
            // The native picker exists only on a device, so the editor does nothing here.
            if(Application.isEditor)
                return;

            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.MediaLibrary.SetAllowsImageEditing(false);
            NPBinding.MediaLibrary.PickImage(eImageSource.ALBUM, 1.0f, PickImageFinished);
        }
        private void PickImageFinished(ePickImageFinishReason _reason, Texture2D _image) {
            // Any outcome other than a selection, such as a cancel, leaves the scene as it is.
            if(_reason != ePickImageFinishReason.SELECTED)
                return;

            GWAppManager.Singleton.SetPictureTaken(new Picture(_image, PictureType.Album));
            JalvaNor.Platypus.Navigation.NavigationManager.Instance.LoadScene("guessWho_cropPictureScreen");
        }

        public void PickImageFromCamera() {
            SetShutter(true);
            AudioManager.Instance.PlayAudioFromResource("Sounds/-camera-slr-autowind-shot_cropped");

            var snap = new Texture2D(NatCam.Preview.width, NatCam.Preview.height, TextureFormat.RGBA32, false);

            NatCam.CaptureFrame(snap);
            _preview.texture = snap;

            GWAppManager.Singleton.SetPictureTaken(new Picture(snap, PictureType.Camera));

            // The load is held back here; SetShutterCoroutine sets allowSceneActivation once the
            // shutter has closed.
            _loading = PelriroNavigation.LoadSceneAsync("guessWho_decoratePictureScreen", false);
        }

        private void SetShutter(bool closed) {
            // A running animation is stopped first so two coroutines never write the blend value
            // at once.
            if(_shutterCoroutine != null) {
                StopCoroutine(_shutterCoroutine);
                _shutterCoroutine = null;
            }
            _shutterCoroutine = StartCoroutine(SetShutterCoroutine(closed, 0.25f));
        }
        private IEnumerator SetShutterCoroutine(bool closed, float time) {
            var start = closed ? 1 : 0;
            var target = closed ? 0 : 1;

            // Progress resumes from the current blend: closing (start 1, target 0) from a blend of
            // 0.5 gives 0.5, so only 0.125 of the 0.25 seconds remain.
            float startProgress = Mathf.InverseLerp(start, target, _shutter.GetFloat("shutter_blend"));

            for(float progress = startProgress; progress < 1; progress += Time.deltaTime / time) {
                float blend = Mathf.Lerp(start, target, progress);
                _shutter.SetFloat("shutter_blend", blend);

                yield return null;
            }

            // The loop ends at progress 1 or above, so the exact target is written afterwards.
            _shutter.SetFloat("shutter_blend", target);
            _shutterCoroutine = null;
            _loading.allowSceneActivation = true;
        }

        private void SetLoaderActive(bool active) {
            _loader.SetActive(active);
        }
    }
}
