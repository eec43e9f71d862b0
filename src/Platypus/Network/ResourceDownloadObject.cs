/*
 * Loads a download's asset from Resources instead of over the network, while raising the same
 * callbacks as the other download objects. Download first runs the base download coroutine and
 * waits for it. It then raises Started, followed by one of Cancelled, Complete (with progress 1
 * just before) or Error, and always marks the download complete at the end.
 */
using System.Collections;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary>
    /// Loads the Url from Resources as the asset type of its FileType; nothing there ends in Error.
    /// </summary>
    public class ResourceDownloadObject : BaseDownloadObject
    {
        public ResourceDownloadObject(string url, FileType fileType) : base(url, fileType)
        {
        }

        public override IEnumerator Download()
        {
            yield return DownloadManager.CoroutineInstance.StartCoroutine(base.Download());

            onDownloadStarted?.Invoke(this);

            // Cancellation is checked before loading, so a cancelled download never touches
            // Resources.
            DownloadResultObject result = DownloadCancelled ? null : Load();

            if (DownloadCancelled)
            {
                onDownloadCancelled?.Invoke(this);
            }
            else if (result != null)
            {
                onDownloadProgressUpdate?.Invoke(this, 1f);
                onDownloadComplete?.Invoke(this, result);
            }
            else
            {
                // DEFAULT and VIDEO reach the default case of Load and get null, so they always
                // end here.
                onDownloadError?.Invoke(this, "No " + FileType + " resource at '" + Url + "'.");
            }

            // Set on every path, so DownloadManager.GetDownloadObject drops this download on its
            // next call.
            _downloadComplete = true;
        }

        private DownloadResultObject Load()
        {
            switch (FileType)
            {
                case FileType.ASSETBUNDLE:
                    AssetBundle assetBundle = Resources.Load<AssetBundle>(Url);
                    return assetBundle ? new DownloadResultObject(assetBundle) : null;
                case FileType.IMAGE:
                    Texture2D image = Resources.Load<Texture2D>(Url);
                    return image ? new DownloadResultObject(image) : null;
                case FileType.AUDIO:
                    AudioClip audio = Resources.Load<AudioClip>(Url);
                    return audio ? new DownloadResultObject(audio) : null;
                case FileType.TEXTASSET:
                    TextAsset textAsset = Resources.Load<TextAsset>(Url);
                    return textAsset ? new DownloadResultObject(textAsset) : null;
                default:
                    return null;
            }
        }
    }
}
