/*
 * Shows one placed decoration on a UI image and converts it to and from DecorationData, a plain
 * record of its sprite asset and local transform. SetDecorationData applies a stored position,
 * rotation and uniform scale and sizes the image to the normal sprite. GetDecorationData reads the
 * current transform back into a new record. While pressed, the image shows the glow sprite, which
 * requires SetDecorationData to have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class GWUIDecoration : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        private DecorationSprite _decorationSprite;
        
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            GetComponent<Image>().sprite = _decorationSprite.Normal;
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            GetComponent<Image>().sprite = _decorationSprite.Glow;
        }

        public void SetDecorationData(DecorationData decorationData)
        {
            _decorationSprite = decorationData.DecorationSprite;
            transform.localPosition = decorationData.LocalPosition;
            transform.localRotation = decorationData.LocalRotation;
            transform.localScale = Vector3.one * decorationData.LocalScale;
            
            GetComponent<Image>().sprite = _decorationSprite.Normal;
            // The rect takes the sprite's pixel size, for example sizeDelta (120, 80) for a 120 by
            // 80 sprite, and the transform scale then sizes it on screen.
            GetComponent<RectTransform>().sizeDelta = new Vector2(_decorationSprite.Normal.rect.width,_decorationSprite.Normal.rect.height);
        }

        public DecorationData GetDecorationData()
        {
            DecorationData data = new DecorationData(_decorationSprite);

            data.LocalPosition = transform.localPosition;
            data.LocalRotation = transform.localRotation;
            // Only the X scale is kept, matching the uniform scale SetDecorationData applies.
            data.LocalScale = transform.localScale.x;
            return data;
        }
    }

    public class DecorationData
    {
        public DecorationSprite DecorationSprite;

        public Vector3 LocalPosition = Vector3.zero;
        public Quaternion LocalRotation = Quaternion.identity;
        /// <summary>
        /// Uniform scale used when a record is built without a stored transform.
        /// </summary>
        public float LocalScale = 0.75f;

        public DecorationData(DecorationSprite decorationSprite)
        {
            DecorationSprite = decorationSprite;
        }
    }
}
