// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent and ordered children; local
// position/rotation/scale, world values composed through the parents; Rotate in local space,
// Translate in local or world space.
// RectTransform keeps its layout values (no layout runs); anchoredPosition is the local x/y.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        internal Vector3 _lp, _ls = Vector3.one;
        internal Quaternion _lr = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }
        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
        /// <summary>
        /// For a root transform this stub gives 0. Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return (object)_parent == null ? 0 : _parent._children.IndexOf(this); }
        /// <summary>
        /// On a root transform this stub does nothing. Unity moves it among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int index) { if ((object)_parent != null) { _parent._children.Remove(this); _parent._children.Insert(Math.Min(index, _parent._children.Count), this); } }
        public void SetAsLastSibling() { if ((object)_parent != null) { _parent._children.Remove(this); _parent._children.Add(this); } }
        internal Transform Root { get { return (object)_parent == null ? this : _parent.Root; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary> Becomes the last child; keeps its world position, rotation and scale when <paramref name="worldPositionStays"/>. </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = _go.activeInHierarchy;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                _ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            if (was != _go.activeInHierarchy)
            {
                if (was) EngineHost.Deactivate(_go);
                else EngineHost.Activate(_go);
            }
        }

        internal void Attach(Transform parent)
        {
            if ((object)_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if ((object)parent != null) parent._children.Add(this);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
        public Quaternion localRotation { get { return _lr; } set { _lr = value; } }
        public Vector3 localScale { get { return _ls; } set { _ls = value; } }
        public Vector3 localEulerAngles { get { return _lr.eulerAngles; } set { _lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return (object)_parent == null ? _lp : _parent.ToWorld(_lp); }
            set { _lp = (object)_parent == null ? value : _parent.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _lr : _parent.rotation * _lr; }
            set { _lr = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        /// <summary>
        /// This property is private in this stub. Unity exposes lossyScale publicly.
        /// </summary>
        Vector3 lossyScale { get { return (object)_parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }

        public void Rotate(Vector3 eulers) { _lr = _lr * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) { _lr = _lr * Quaternion.AngleAxis(angle, axis); }
        public void Translate(Vector3 translation, Space relativeTo) { position = position + (relativeTo == Space.World ? translation : rotation * translation); }

        /// <summary> A point in this transform's space to world space. </summary>
        internal Vector3 ToWorld(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t._parent) p = t._lr * Vector3.Scale(t._ls, p) + t._lp;
            return p;
        }

        internal Vector3 ToLocal(Vector3 p)
        {
            if ((object)_parent != null) p = _parent.ToLocal(p);
            p = Quaternion.Inverse(_lr) * (p - _lp);
            return new Vector3(Div(p.x, _ls.x), Div(p.y, _ls.y), Div(p.z, _ls.z));
        }

        /// <summary> Puts a RectTransform with the same values in this one's place (AddComponent&lt;RectTransform&gt;). </summary>
        internal void ToRect()
        {
            var r = new RectTransform { _go = _go, _lp = _lp, _lr = _lr, _ls = _ls, _parent = _parent, _children = _children };
            foreach (Transform c in _children) c._parent = r;
            if ((object)_parent != null) _parent._children[_parent._children.IndexOf(this)] = r;
            _go._components[0] = r;
            _go._transform = r;
            _destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition { get { return _lp; } set { _lp = new Vector3(value.x, value.y, _lp.z); } }

        /// <summary> Bottom-left, top-left, top-right, bottom-right of the sizeDelta rectangle around the pivot, in world space. </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // In this stub the rectangle's size is sizeDelta alone. Unity adds the parent's size
            // times the anchor spread, so the two agree only when anchorMin equals anchorMax.
            float x0 = -pivot.x * sizeDelta.x, y0 = -pivot.y * sizeDelta.y, x1 = x0 + sizeDelta.x, y1 = y0 + sizeDelta.y;
            fourCornersArray[0] = ToWorld(new Vector3(x0, y0, 0));
            fourCornersArray[1] = ToWorld(new Vector3(x0, y1, 0));
            fourCornersArray[2] = ToWorld(new Vector3(x1, y1, 0));
            fourCornersArray[3] = ToWorld(new Vector3(x1, y0, 0));
        }
    }
}
