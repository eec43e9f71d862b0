using System.Collections;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    /// <summary> An upload that UploadManager tracks and an UploadSequencer runs. </summary>
    public interface IUploadObject
    {
        string Url { get; }
        Coroutine UploadCoroutine { get; set; }
        bool UploadComplete { get; }
        bool UploadCancelled { get; }
        IEnumerator Upload();
        void Cancel();
    }
}
