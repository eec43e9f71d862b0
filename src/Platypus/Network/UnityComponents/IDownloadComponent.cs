/*
 * Contract for a component that holds a download URL and a stop-on-success flag, and hands out a
 * download object for a file type.
 */
namespace JalvaNor.Platypus.Network.UnityComponents
{
    using UnityEngine;

    public interface IDownloadComponent
    {
        #region Methods

        IDownloadObject GetDownloadObject(FileType fileType);

        #endregion

        #region Properties

        string Url
        {
            get;
            set;
        }

        bool StopOnSuccess
        {
            get;
            set;
        }

        #endregion
    }
}
