using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary>
    /// Singleton created on first access to Instance. Tracks the running downloads, hands out the
    /// download slots and the cache paths. Its coroutine host is separate and also created lazily.
    /// </summary>
    public class DownloadManager
    {
        private const string CacheFolder = "DownloadCache";

        private static DownloadManager _instance;

        private static DownloadManagerCoroutine _coroutineInstance;

        private List<IDownloadObject> _currentDownloads = new List<IDownloadObject>();

        private DownloadManager()
        {
        }

        public static DownloadManager Instance
        {
            get { return _instance ?? (_instance = new DownloadManager()); }
        }

        public static DownloadManagerCoroutine CoroutineInstance
        {
            get
            {
                if (_coroutineInstance == null)
                {
                    // Kept across scene loads so running downloads are not stopped by a load.
                    _coroutineInstance = new GameObject("__DownloadManager_CoroutineInstance__").AddComponent<DownloadManagerCoroutine>();
                    GameObject.DontDestroyOnLoad(_coroutineInstance.gameObject);
                }

                return _coroutineInstance;
            }
        }

        /// <summary>
        /// Slots in use: a download takes one when it starts and gives it back on its terminal
        /// event.
        /// </summary>
        public static int CurrentDownloadCount { get; set; }

        /// <summary> Downloads that may run at the same time; the others wait for a slot. </summary>
        public static int MaxDownloadCount { get; } = 4;

        public static bool DEBUG { get; set; }

        /// <summary>
        /// The cache file of a url, named by the url's MD5 hash so any url gives a valid and stable
        /// name. The cache folder is created when missing.
        /// </summary>
        public static string GetCachePath(string url)
        {
            string folder = Path.Combine(Application.temporaryCachePath, CacheFolder);
            Directory.CreateDirectory(folder);

            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
                return Path.Combine(folder, BitConverter.ToString(hash).Replace("-", string.Empty));
            }
        }

        /// <summary>
        /// Returns the running download of the same type and Url, so it is not started twice;
        /// otherwise tracks the given one and returns it. Finished downloads are dropped first.
        /// </summary>
        public IDownloadObject GetDownloadObject(IDownloadObject downloadObject)
        {
            if (DEBUG)
                Debug.Log("DownloadManager::GetDownloadObject -> Url : " + downloadObject.Url);

            _currentDownloads.RemoveAll(v => v.DownloadComplete);

            IDownloadObject existingDownloadObject = _currentDownloads.Find(v => v.GetType() == downloadObject.GetType() && v.Url == downloadObject.Url);
            if (existingDownloadObject != null)
                return existingDownloadObject;

            _currentDownloads.Add(downloadObject);
            return downloadObject;
        }
    }
}
