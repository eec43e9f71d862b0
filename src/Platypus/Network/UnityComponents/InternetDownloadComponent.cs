/*
 * Gives the sequencer an internet download object built from the configured URL and the requested
 * file type.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    public class InternetDownloadComponent : BaseDownloadComponent, IDownloadComponent
    {
        public IDownloadObject GetDownloadObject(FileType fileType)
        {
            return new InternetDownloadObject(Url, fileType);
        }
    }
}
