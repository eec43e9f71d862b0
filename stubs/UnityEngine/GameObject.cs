// Stand-in for UnityEngine.GameObject (Unity engine): a Transform plus components; AddComponent (private
// constructors too, RequireComponent honoured) runs Awake/OnEnable at once when active in the hierarchy;
// SetActive raises OnEnable/OnDisable (and a first Awake) down the hierarchy; GetComponent(s) variants.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary> Transform first, then the others in the order they were added. </summary>
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true, _keep;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            _transform = new Transform { _go = this };
            _components.Add(_transform);
            EngineHost._objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && ((object)_transform._parent == null || _transform._parent._go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was == activeInHierarchy) return;
            if (value) EngineHost.Activate(this);
            else EngineHost.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Add(componentType, true); }

        /// <summary> Adding a RectTransform turns the Transform into one. Without <paramref name="wake"/> no message runs (Instantiate). </summary>
        internal Component Add(Type type, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) _transform.ToRect();
                return _transform;
            }
            // Only the first type of each RequireComponent, m_Type0, is added here, while Unity
            // also adds the types in its m_Type1 and m_Type2 fields.
            if (wake)
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) Add(r.m_Type0, true);
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _components.Add(c);
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                EngineHost._behaviours.Add(mb);
                if (wake && activeInHierarchy) EngineHost.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in _components) if (c is T) l.Add((T)(object)c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default(T);
        }

        /// <summary> This object first, then its children depth first; inactive objects only with <paramref name="includeInactive"/>. </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> l, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            l.AddRange(g.GetComponents<T>());
            foreach (Transform t in g._transform._children) Collect(t._go, l, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                if (!t._go.activeInHierarchy) continue;
                T c = t._go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }
}
