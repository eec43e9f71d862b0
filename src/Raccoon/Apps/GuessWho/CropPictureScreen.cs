using JalvaNor.Platypus.Navigation;
using UnityEngine;


namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Shows the album picture to pan, twist and scale, and hands its crop on to the decorate
    /// screen.
    /// </summary>
    public class CropPictureScreen : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _pictureRenderer;
        [SerializeField]
        private GWCropImage _cropImage;

        protected void Start()
        {
            // Made as DecoratePictureScreen.LoadPicture makes it: centre pivot, 100 pixels per unit.
            Picture pic = GWAppManager.Singleton.PictureTaken;
            _pictureRenderer.sprite = Sprite.Create(pic.Image, new Rect(0, 0, pic.Image.width, pic.Image.height), Vector2.one / 2, 100);
        }

        /// <summary>
        /// Stores the crop with the picture and opens the decorate screen.
        /// </summary>
        public void Confirm()
        {
            _cropImage.SaveData();
            Picture pic = GWAppManager.Singleton.PictureTaken;
            pic.LocalPosition = _cropImage._data.position;
            pic.LocalRotation = _cropImage._data.rotation;
            pic.LocalScale = _cropImage._data.scale;
            NavigationManager.Instance.LoadScene(Scenes.GUESSWHO_DECORATEPICTURESCREEN);
        }
    }
}
