namespace Embedded.WebBrowser
{
    using Xilium.CefGlue;

    public class DownloadItem
    {
        internal DownloadItem(CefDownloadItem item)
        {
            this.Url = item.Url;
            this.FullPath = item.FullPath;
            this.PercentComplete = item.PercentComplete;
            this.IsComplete = item.IsComplete;
        }

        public string Url { get; private set; }

        public string FullPath { get; private set; }

        /// <summary>
        /// -1 while the size is unknown.
        /// </summary>
        public int PercentComplete { get; private set; }

        public bool IsComplete { get; private set; }

        /// <summary>
        /// Set by a DownloadUpdated subscriber to cancel, pause or resume the download.
        /// </summary>
        public DownloadAction Action { get; set; }
    }
}
