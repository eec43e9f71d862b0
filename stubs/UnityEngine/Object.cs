// Stand-in for UnityEngine.Object (Unity engine): name; fake null (a destroyed object equals null and is false);
// Destroy at the end of the frame (or after a delay), DestroyImmediate, DontDestroyOnLoad; Instantiate copies a
// GameObject hierarchy as Unity's serializer would (serialized fields, references into the copy remapped);
// FindObjectOfType over the loaded, active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool _destroyed;

        public string name
        {
            get { var c = this as Component; return (object)c != null && (object)c._go != null ? c._go.name : _name; }
            set { var c = this as Component; if ((object)c != null && (object)c._go != null) c._go.name = value; else _name = value; }
        }

        static bool Dead(Object o) { return (object)o == null || o._destroyed; }

        public static implicit operator bool(Object o) { return !Dead(o); }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return Dead(b);
            if ((object)b == null) return Dead(a);
            return (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { var o = other as Object; return (other == null || (object)o != null) && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) EngineHost._destroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) EngineHost.DestroyNow(obj); }

        /// <summary> Marks the root of the target's hierarchy to survive scene loads. </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var c = target as Component;
            GameObject g = (object)c != null ? c._go : target as GameObject;
            if ((object)g != null) g._transform.Root._go._keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in EngineHost._objects)
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) return g;
                foreach (Component c in g._components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, default(Quaternion)); }
        /// <summary> The copy keeps the original's local values under the new parent. </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, default(Quaternion)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            var comp = original as Component;
            GameObject src = (object)comp != null ? comp._go : original as GameObject;
            if ((object)src == null)
            {
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, typeof(Component), map, 0);
            copy.name = src.name + "(Clone)";
            Transform t = copy._transform;
            if ((object)parent != null) t.Attach(parent);
            else { t._lp = src._transform.position; t._lr = src._transform.rotation; }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation; }
            if (copy.activeInHierarchy) EngineHost.Activate(copy);
            return map[original];
        }

        /// <summary> New GameObjects with new (not yet awake) components of the same types, and the same children. </summary>
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name);
            g._activeSelf = src._activeSelf;
            map[src] = g;
            foreach (Component c in src._components) map[c] = g.Add(c.GetType(), false);
            foreach (Transform ch in src._transform._children) CopyTree(ch._go, map)._transform.Attach(g._transform);
            return g;
        }

        /// <summary>
        /// Copies what Unity serializes: public or [SerializeField] fields of the game's types (all fields of the
        /// stand-in's own types), not [NonSerialized] or readonly ones, of serializable types. Other fields keep the
        /// values the constructor gave them.
        /// </summary>
        static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != stop && t != null; t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (own || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary> Objects inside the copied hierarchy become their copies; arrays, lists and [Serializable] classes are copied deeply. </summary>
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            var o = v as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (depth > 8) return null;
            var a = v as Array;
            if (a != null)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            Type t = v.GetType();
            object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            var l = v as IList;
            if (l != null) foreach (object x in l) ((IList)n).Add(CopyValue(x, map, depth + 1));
            else CopyFields(v, n, typeof(object), map, depth + 1);
            return n;
        }
    }
}
