using System.Collections;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary>
    /// Loads WWWUrl through WWW the way StreamingAssetsDownloadObject does: waits for a slot, raises
    /// Started and Progress, then exactly one of Cancelled, Complete or Error.
    /// </summary>
    public abstract class WWWDownloadObject : BaseDownloadObject
    {
        protected WWWDownloadObject(string url, FileType fileType) : base(url, fileType)
        {
        }

        protected abstract string WWWUrl { get; }

        /// <summary> Called with the loaded WWW just before Complete is raised. </summary>
        protected virtual void OnLoaded(WWW www)
        {
        }

        public override IEnumerator Download()
        {
            yield return DownloadManager.CoroutineInstance.StartCoroutine(base.Download());

            if (DownloadManager.DEBUG)
                Debug.Log(GetType().Name + "::Download -> Downloading '" + WWWUrl + "'.");

            using (WWW www = new WWW(WWWUrl))
            {
                onDownloadStarted?.Invoke(this);

                while (!www.isDone && !DownloadCancelled)
                {
                    onDownloadProgressUpdate?.Invoke(this, www.progress);
                    yield return null;
                }

                if (DownloadCancelled)
                {
                    onDownloadCancelled?.Invoke(this);
                }
                else if (string.IsNullOrEmpty(www.error))
                {
                    onDownloadProgressUpdate?.Invoke(this, 1f);
                    OnLoaded(www);
                    onDownloadComplete?.Invoke(this, new DownloadResultObject(www, FileType));
                }
                else
                {
                    onDownloadError?.Invoke(this, www.error);
                }
            }

            // Set whichever way the download ended.
            _downloadComplete = true;
        }
    }
}
