/*
 * Callback signatures for downloads, download sequencers and uploads. Download callbacks receive
 * the download that raised them, plus a progress value, error text or result. Sequencer callbacks
 * receive the sequencer. Upload callbacks mirror the download ones but have no started callback.
 */
namespace JalvaNor.Platypus.Network
{
    public delegate void DownloadStarted(IDownloadObject downloadObject);
    /// <summary>
    /// Progress runs from 0 to 1; the download objects report 1f just before Complete.
    /// </summary>
    public delegate void DownloadProgressUpdate(IDownloadObject downloadObject, float progress);
    public delegate void DownloadCancelled(IDownloadObject downloadObject);
    public delegate void DownloadError(IDownloadObject downloadObject, string error);
    public delegate void DownloadComplete(IDownloadObject downloadObject, DownloadResultObject downloadResultObject);

    public delegate void SequencerStarted(IDownloadSequencer sequencer);
    public delegate void SequencerFinished(IDownloadSequencer sequencer);
    public delegate void SequencerCancelled(IDownloadSequencer sequencer);

    public delegate void UploadProgressUpdate(IUploadObject uploadObject, float progress);
    public delegate void UploadCancelled(IUploadObject uploadObject);
    public delegate void UploadError(IUploadObject uploadObject, string error);
    /// <summary> The server's answer is in the object's UploadResult. </summary>
    public delegate void UploadComplete(IUploadObject uploadObject);
}
