// Stand-in for UnityEngine.Resources (Unity engine): reads the Resources folder copied next to the build output. .txt/.json/.xml/.bytes give a TextAsset, .wav an AudioClip, .png/.jpg a Texture2D or Sprite, and a .json asked for as a ScriptableObject type gives that object with its serialized fields filled. A missing asset gives null; each asset is made once and then shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> _cache = new Dictionary<string, List<Object>>();

        /// <summary> Host-settable; defaults to &lt;AppContext.BaseDirectory&gt;/Resources. </summary>
        public static string root = Default;

        static string Default { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => FromFile(f, type)).FirstOrDefault(o => o != null);
        }

        /// <summary> Every asset of the type in the folder and its subfolders, in path order. </summary>
        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }

        static Object FromFile(string file, Type type)
        {
            List<Object> made;
            if (!_cache.TryGetValue(file, out made)) _cache[file] = made = new List<Object>();
            Object asset = made.FirstOrDefault(o => o != null && type.IsInstanceOfType(o));
            if (asset != null) return asset;
            asset = Make(file, type);
            if (asset == null || !type.IsInstanceOfType(asset)) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            made.Add(asset);
            return asset;
        }

        static Object Make(string file, Type type)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                    if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                        using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                            return (Object)FromJson(doc.RootElement, type);
                    goto case ".txt";
                case ".txt":
                case ".xml":
                case ".bytes":
                    return new TextAsset(File.ReadAllText(file, Encoding.UTF8));
                case ".wav":
                    return AudioClip.FromWav(File.ReadAllBytes(file), null);
                case ".png":
                case ".jpg":
                    var tex = new Texture2D(0, 0);
                    tex.LoadImage(File.ReadAllBytes(file));
                    return type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2) : tex;
            }
            return null;
        }

        /// <summary>
        /// Maps a JSON value onto a field type: numbers, strings, bools, enums (name or number), arrays and
        /// List&lt;T&gt;, engine objects as a Resources path, and other types (structs such as Color, Serializable
        /// classes, ScriptableObjects) as an object of their serialized fields.
        /// </summary>
        static object FromJson(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String) return Load(e.GetString(), t);
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (var x in e.EnumerateArray()) list.Add(FromJson(x, item));
                if (!t.IsArray) return list;
                var a = Array.CreateInstance(item, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t, true);
            for (Type c = t; c != null && c != typeof(Object) && c != typeof(object); c = c.BaseType)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement v;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && e.TryGetProperty(f.Name, out v))
                        f.SetValue(o, FromJson(v, f.FieldType));
                }
            return o;
        }

        internal static void ResetHost() { _cache.Clear(); root = Default; }
    }
}
