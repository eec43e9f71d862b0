// Stand-in for UnityEngine.Application, Screen, SleepTimeout, RuntimePlatform and ScreenCapture (Unity engine): fixed values and folders that the host can change.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string _persistent, _cache;

        /// <summary> Host-settable; defaults to a folder of this process under the system temp folder. Created when read. </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistent); return _persistent; }
            set { _persistent = value; }
        }

        /// <summary> Host-settable; defaults to a folder of this process under the system temp folder. Created when read. </summary>
        public static string temporaryCachePath
        {
            get { Directory.CreateDirectory(_cache); return _cache; }
            set { _cache = value; }
        }

        /// <summary> Host-settable; defaults to StreamingAssets next to the build output. </summary>
        public static string streamingAssetsPath { get; set; }

        /// <summary> Host-settable; false by default (a player build). </summary>
        public static bool isEditor { get; set; }

        /// <summary> Host-settable; LinuxPlayer by default. </summary>
        public static RuntimePlatform platform { get; set; }

        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }

        static Application() { ResetHost(); }

        /// <summary> Also empties this process's temp folder, as on a fresh install. </summary>
        internal static void ResetHost()
        {
            string temp = Path.Combine(Path.GetTempPath(), "UnityStandIn-" + Environment.ProcessId);
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            _persistent = Path.Combine(temp, "persistent");
            _cache = Path.Combine(temp, "cache");
            streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            isEditor = false;
            platform = RuntimePlatform.LinuxPlayer;
        }
    }

    public static class Screen
    {
        /// <summary> 1080 x 1920 (portrait phone) until the host calls SetResolution. </summary>
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        /// <summary> SleepTimeout.NeverSleep (-1) or SleepTimeout.SystemSetting (-2). </summary>
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        static Screen() { ResetHost(); }

        internal static void ResetHost() { SetResolution(1080, 1920, true); sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class ScreenCapture
    {
        /// <summary> Writes a blank PNG of the screen's size; a relative name lands in persistentDataPath. </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Texture2D.BlankPng(Screen.width, Screen.height));
        }
    }
}
