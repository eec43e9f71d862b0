// Stand-in for Unity's asset types (Unity engine): TextAsset, ScriptableObject, AudioClip, Texture, Texture2D, RenderTexture, Sprite, Bounds, Material, Mesh, AssetBundle. Nothing is drawn or heard: images keep their size only, clips their length.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class AudioClip : Object
    {
        /// <summary> Seconds. </summary>
        public float length { get; private set; }

        /// <summary> Makes a silent clip of lengthSamples / frequency seconds. </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        /// <summary> A clip from WAV data: its length is the data chunk's size over the byte rate; null if it is not WAV. </summary>
        internal static AudioClip FromWav(byte[] d, string name)
        {
            if (d.Length < 12 || d[0] != 'R' || d[8] != 'W') return null;
            int byteRate = 0;
            for (int i = 12; i + 8 <= d.Length; i += 8 + BitConverter.ToInt32(d, i + 4) + (BitConverter.ToInt32(d, i + 4) & 1))
            {
                string id = System.Text.Encoding.ASCII.GetString(d, i, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(d, i + 16);
                else if (id == "data" && byteRate > 0) return new AudioClip { name = name, length = (float)BitConverter.ToUInt32(d, i + 4) / byteRate };
            }
            return null;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected internal set; }
        public int height { get; protected internal set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, DXT1 = 10 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary> No pixels are kept, so there is nothing to read. </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary> Takes the size of PNG or JPEG data; other data gives Unity's 8x8 placeholder. </summary>
        internal void LoadImage(byte[] d)
        {
            width = height = 8;
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P')
            {
                width = Be(d, 16, 4);
                height = Be(d, 20, 4);
            }
            else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
                for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + Be(d, i + 2, 2))
                    if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xCF && d[i + 1] != 0xC4 && d[i + 1] != 0xC8 && d[i + 1] != 0xCC)
                    {
                        height = Be(d, i + 5, 2);
                        width = Be(d, i + 7, 2);
                        break;
                    }
        }

        static int Be(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }

        /// <summary> A valid, all-black RGB PNG of the given size. </summary>
        internal static byte[] BlankPng(int w, int h)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + 3 * w];
                for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            crc = ~crc;
            int n = data.Length;
            s.Write(new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Sprite : Object
    {
        /// <summary> The area of the texture, in pixels. </summary>
        public Rect rect { get; private set; }
        /// <summary> In world units around the pivot: rect size over pixels per unit. </summary>
        public Bounds bounds { get; private set; }

        /// <summary> pivot is normalised (0..1 over the rect). </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3(size.x * (0.5f - pivot.x), size.y * (0.5f - pivot.y), 0);
            return new Sprite { rect = rect, bounds = new Bounds(center, size) };
        }
    }

    public class Material : Object
    {
        /// <summary> Stand-in's own: a material with no texture (Unity builds one from a Shader). </summary>
        public Material() { mainTextureScale = Vector2.one; }
        public Material(Material source)
        {
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    /// <summary> No bundles exist here; the type is only named. </summary>
    public class AssetBundle : Object { }
}
