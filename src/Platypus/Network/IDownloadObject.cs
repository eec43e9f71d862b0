using System.Collections;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary> A download that DownloadManager tracks and a DownloadSequencer runs. </summary>
    public interface IDownloadObject
    {
        string Url { get; }
        Coroutine DownloadCoroutine { get; set; }
        /// <summary> True once the download has ended, whatever the outcome. </summary>
        bool DownloadComplete { get; }
        IEnumerator Download();
        void Cancel();
        void Subscribe(DownloadStarted downloadStarted, DownloadProgressUpdate progressUpdate, DownloadCancelled downloadCancelled, DownloadError downloadError, DownloadComplete downloadComplete);
    }
}
