// Stand-in for TMPro text components and font assets (TextMeshPro): store text, font and material; no layout or rendering, rich-text tags kept as written.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public Material fontSharedMaterial { get; set; }

        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The 3D (mesh renderer) text.</summary>
    public class TextMeshPro : TMP_Text { }
}
