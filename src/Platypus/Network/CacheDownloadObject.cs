namespace JalvaNor.Platypus.Network
{
    /// <summary>
    /// Reads the copy of the Url that an InternetDownloadObject saved; with no copy it ends in Error.
    /// </summary>
    public class CacheDownloadObject : WWWDownloadObject
    {
        public CacheDownloadObject(string url, FileType fileType) : base(url, fileType)
        {
        }

        protected override string WWWUrl { get { return "file://" + DownloadManager.GetCachePath(Url); } }
    }
}
