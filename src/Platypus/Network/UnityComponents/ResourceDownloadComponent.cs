/*
 * Gives the sequencer a resource download object built from the configured URL and the requested
 * file type.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    public class ResourceDownloadComponent: BaseDownloadComponent, IDownloadComponent
    {
        public IDownloadObject GetDownloadObject(FileType fileType)
        {
            return new ResourceDownloadObject(Url, fileType);
        }
    }
}
