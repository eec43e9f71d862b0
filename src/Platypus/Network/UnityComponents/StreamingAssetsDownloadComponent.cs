/*
 * Gives the sequencer a streaming assets download object built from the configured URL and the
 * requested file type.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    public class StreamingAssetsDownloadComponent: BaseDownloadComponent, IDownloadComponent
    {
        public IDownloadObject GetDownloadObject(FileType fileType)
        {
            return new StreamingAssetsDownloadObject(Url, fileType);
        }
    }
}
