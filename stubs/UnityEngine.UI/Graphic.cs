// Stand-in for UnityEngine.UI Graphic / MaskableGraphic / Image / RawImage / Text (Unity UI): keep what is set; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>Stand-in member: the mesh the last rebuild filled (Unity hands it to the CanvasRenderer).</summary>
        public Mesh populatedMesh { get; private set; }

        /// <summary>Rebuilds the mesh through OnPopulateMesh at once (Unity does it before the frame renders).</summary>
        public void SetVerticesDirty() { populatedMesh = populatedMesh ?? new Mesh(); populatedMesh.Clear(); OnPopulateMesh(populatedMesh); }

        /// <summary>No default (white) texture here.</summary>
        public virtual Texture mainTexture { get { return null; } }

        protected virtual void OnPopulateMesh(Mesh m) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1;

        public Sprite sprite { get; set; }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the RectTransform to the sprite's pixel size (100 pixels per unit on both sides).</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            var rt = (RectTransform)transform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
