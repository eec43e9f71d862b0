/*
 * Shows the picture stored in GWAppManager.Singleton.PictureTaken inside a sprite mask, then
 * spawns each entry of GWAppManager.Decorations through _decorationmanager. If the picture has no
 * name, the name dialog opens, and SetName later writes the typed name back to the picture and to
 * the render label. Sharing renders _renderCamera into a 2048x1536 texture, attaches it to a
 * native share sheet and destroys it in the completion callback. InfoClick hands the decorations
 * to SaveDecorations before changing scene; ReturnHome and ReturnToTakePicture go through a
 * confirm dialog instead.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaNor.Platypus.Navigation;
using UnityEngine;
using TMPro;
using VoxelBusters.NativePlugins;


namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class DecoratePictureScreen : MonoBehaviour
    {
        public GWDecorationManager _decorationmanager;
        public NameDialog nameDialog;
        [SerializeField]
        private SpriteMask _pictureMask;
        [SerializeField]
        private TextMeshProUGUI _pictureNameLabel;

        //rendering
        [SerializeField]
        private SpriteRenderer _pictureRenderer;
        [SerializeField]
        private TextMeshProUGUI _renderNameLabel;
        [SerializeField]
        private UnityEngine.Camera _renderCamera;
        /// <summary>
        /// Kept as a field so that OnShareCompletion, which runs after the coroutine has finished,
        /// can destroy the texture that ShareScreenshot created.
        /// </summary>
        private Texture2D _shareImage;

        private const string ShareURL = "www.playingcards.example/gamefun";

        protected void Start()
        {
            LoadPicture();
            foreach (var decoration in GWAppManager.Decorations)
            {
                AddDecorationPrefabWithData(decoration);
            };
        }

        private void VuforiaStarted()
        {
        }

        /// <summary>
        /// Loads the picture.
        /// </summary>
        /// <returns><c>true</c>, if picture was loaded, <c>false</c> otherwise.</returns>
        private bool LoadPicture()
        {
            //try loading
            Picture pic = GWAppManager.Singleton.PictureTaken;
            // With no picture, this returns before any renderer or label is touched. Start ignores
            // the result and still spawns the decorations.
            if (pic == null)
            {
                return false;
            }

            // The pivot is at the centre and there are 100 pixels per unit, so an 800x400 image
            // gives bounds of 8x4 units.
            Sprite sprite = Sprite.Create(pic.Image, new Rect(0, 0, pic.Image.width, pic.Image.height), Vector2.one / 2, 100);
            _pictureRenderer.sprite = sprite;

            //handle picture type
            if (pic.Type == PictureType.Camera)
            {
                //scale the raw image to fit in the frame, keep aspect ratio
                Vector3 maskscale = _pictureMask.sprite.bounds.size;
                // Cover fit: the larger ratio makes the picture fill the mask on both axes, and
                // the mask hides the overflow. Example: mask 4x3 units, sprite 8x4 units gives
                // ratios 0.5 and 0.75, so the scale is 0.75.
                var rawratiox = maskscale.x / sprite.bounds.size.x;
                var rawratioy = _pictureMask.sprite.bounds.size.y / sprite.bounds.size.y;
                _pictureRenderer.transform.localScale = Vector3.one * Mathf.Max(rawratiox, rawratioy);
            }
            else if (pic.Type == PictureType.Album)
            {
                // Album pictures restore the position, rotation and uniform scale that are stored
                // on the Picture.
                _pictureRenderer.transform.localPosition = pic.LocalPosition;
                _pictureRenderer.transform.localRotation = pic.LocalRotation;
                _pictureRenderer.transform.localScale = Vector3.one * pic.LocalScale;
            }

            //loading the name, or asking for it
            if (!string.IsNullOrEmpty(pic.Name))
            {
                _pictureNameLabel.text = pic.Name;
                _renderNameLabel.text = pic.Name;
            }
            else
            {
                // A null or empty name leaves both labels unchanged and gives focus to the
                // dialog's input field.
                nameDialog.gameObject.SetActive(true);
                nameDialog.GetComponentInChildren<TMP_InputField>().ActivateInputField();
            }

            return true;
        }

        public void SetName(string name)
        {
            // Only the render label is updated here; _pictureNameLabel keeps its text.
            GWAppManager.Singleton.PictureTaken.Name = name;
            _renderNameLabel.text = name;
        }

        public void ReturnHome()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GuessWho);
            PelriroNavigation.LoadSceneWithConfirmDialog("guessWho_main");
        }

        public void InfoClick()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GuessWho);
            _decorationmanager.SaveDecorations();
            NavigationManager.Instance.LoadScene("guessWho_instructions");

        }

        public void ReturnToTakePicture()
        {
            PelriroNavigation.LoadSceneWithConfirmDialog("guessWho_takePictureScreen");
        }

        private Texture2D TakeScreenshot(int width, int height)
        {
            // The order matters: the camera renders into the texture, which is then made active so
            // that ReadPixels reads from it. Both are reset to null afterwards so later rendering
            // is not redirected. The caller owns the returned texture.
            RenderTexture _renderTexture = new RenderTexture(width, height, 24);

            _renderCamera.targetTexture = _renderTexture;
            Texture2D ss = new Texture2D(width, height, TextureFormat.RGB24, false);
            _renderCamera.Render();
            RenderTexture.active = _renderTexture;
            ss.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            ss.Apply();
            _renderCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(_renderTexture);
            return ss;
        }

        private IEnumerator ShareScreenshot()
        {
            PelriroNavigation.ShowLoadingScreen();

            var _shareSheet = new ShareSheet();
            _shareSheet.URL = ShareURL;
            _shareImage = TakeScreenshot(2048, 1536);
            _shareSheet.AttachImage(_shareImage);
            _shareSheet.ExcludedShareOptions = new eShareOptions[] { eShareOptions.UNDEFINED };
            _shareSheet.Text = string.Empty;

            // The loading screen stays up until the end of the frame, and only then does the share
            // view open.
            yield return new WaitForEndOfFrame();
            PelriroNavigation.HideLoadingScreen();

            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.Sharing.ShowView(_shareSheet, OnShareCompletion);
        }

        public void ShareImage()
        {
            // In the editor no share sheet is shown; the completion callback runs at once with
            // CLOSED.
            if (Application.isEditor)
            {
                OnShareCompletion(eShareResult.CLOSED);
            }
            else
            {
                StartCoroutine(ShareScreenshot());
            }
        }

        private void OnShareCompletion(eShareResult _result)
        {
            // The shared snapshot is freed once the share view has closed.
            Destroy(_shareImage);
        }

        /// <summary>
        /// Adds the decoration prefab with data.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns><c>true</c>, if decoration prefab with data was added, <c>false</c> otherwise.</returns>
        public bool AddDecorationPrefabWithData(DecorationData data)
        {
            return _decorationmanager.SpawnDecoration(data);
        }
    }
}
