using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary> Downloads the Url over HTTP and keeps a copy in the cache for CacheDownloadObject. </summary>
    public class InternetDownloadObject : WWWDownloadObject
    {
        public InternetDownloadObject(string url, FileType fileType) : base(url, fileType)
        {
        }

        protected override string WWWUrl { get { return Url; } }

        protected override void OnLoaded(WWW www)
        {
            SaveFile(www);
        }
    }
}
