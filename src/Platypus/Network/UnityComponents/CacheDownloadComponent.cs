/*
 * Gives the sequencer a cache download object for the configured URL and the requested file type.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    public class CacheDownloadComponent: BaseDownloadComponent, IDownloadComponent
    {
        public IDownloadObject GetDownloadObject(FileType fileType)
        {
            return new CacheDownloadObject(Url, fileType);
        }
    }
}
