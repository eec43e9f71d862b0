// Stand-in for UnityEngine.WWW (Unity engine): reads file:// URLs (and plain paths) from disk and http(s):// through HttpClient, on a pool thread; yield it to wait until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _http = new HttpClient();
        readonly Task _task;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url)
        {
            _task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        var response = await _http.GetAsync(url);
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    else _bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                catch (Exception e) { _error = e.Message; }
            });
        }

        public bool isDone { get { return _task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary> Null when the request succeeded. The results below wait for the request when it is still running. </summary>
        public string error { get { _task.Wait(); return _error; } }
        public byte[] bytes { get { _task.Wait(); return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary> A new texture sized like the PNG/JPEG data (8x8 when it is not an image). </summary>
        public Texture2D texture { get { var t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }

        /// <summary> No bundles can be built here. </summary>
        public AssetBundle assetBundle { get { return null; } }

        /// <summary> A clip timed from WAV data; null for anything else. </summary>
        public AudioClip GetAudioClip() { return AudioClip.FromWav(bytes, ""); }

        public void Dispose() { }
    }
}
