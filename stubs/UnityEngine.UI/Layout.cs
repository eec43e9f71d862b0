// Stand-in for UnityEngine.UI ScrollRect / AspectRatioFitter / LayoutElement (Unity UI): keep the values set; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition, verticalNormalizedPosition;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1, minHeight = -1;
    }
}
