// Stand-in for UnityEngine.Input, Touch and KeyCode (Unity engine): no device here; the host sets touches, keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        /// <summary> Screen position in pixels. </summary>
        public Vector2 position { get; set; }
    }

    public enum KeyCode { R = 114, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static bool _button0;

        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && _button0; }
        public static Vector3 mousePosition { get; private set; }

        /// <summary> Host-facing: the touches held down from now on (none = no touch). </summary>
        public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }
        /// <summary> Host-facing: holds a key down or lets it go. </summary>
        public static void SetKey(KeyCode key, bool down) { if (down) _keys.Add(key); else _keys.Remove(key); }
        /// <summary> Host-facing: the mouse position in screen pixels and whether the left button is held. </summary>
        public static void SetMouse(Vector3 position, bool button0) { mousePosition = position; _button0 = button0; }

        internal static void ResetHost() { _touches = new Touch[0]; _keys.Clear(); _button0 = false; mousePosition = Vector3.zero; }
    }
}
