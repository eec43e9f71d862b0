/*
 * Lifecycle stage of a download, with three ways to end.
 */
namespace JalvaNor.Platypus.Network
{
    public enum DownloadState
    {
        NOT_STARTED,
        STARTED,
        CANCELLED,
        ERROR,
        COMPLETED
    }
}
