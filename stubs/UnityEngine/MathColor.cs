// Stand-in for UnityEngine.Color and UnityEngine.Rect (Unity engine): RGBA colour with mutable fields, and a 2D rectangle.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        /// <summary> Interpolates each channel with t clamped to [0,1]. </summary>
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        /// <summary> Setting min keeps max where it was. </summary>
        public Vector2 min
        {
            get { return new Vector2(x, y); }
            set { width += x - value.x; height += y - value.y; x = value.x; y = value.y; }
        }
        /// <summary> Setting max keeps min where it was. </summary>
        public Vector2 max
        {
            get { return new Vector2(x + width, y + height); }
            set { width = value.x - x; height = value.y - y; }
        }
    }
}
