/*
 * Carries a DownloadItem to the DownloadUpdated and DownloadCompleted events; the item is fixed
 * once constructed.
 */
namespace Embedded.WebBrowser
{
    using System;

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(DownloadItem downloadItem)
        {
            this.DownloadItem = downloadItem;
        }

        public DownloadItem DownloadItem { get; private set; }
    }
}
