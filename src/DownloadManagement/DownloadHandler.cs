using System;
using Xilium.CefGlue;

namespace DownloadManagement
{
    /// <summary>
    /// Allows progress updates as a file is being downloaded.
    /// </summary>
    sealed class DownloadHandler : CefDownloadHandler
    {

        /// <summary>
        /// Event called when a download has completed downloading.
        /// </summary>
        public event EventHandler<Embedded.WebBrowser.DownloadEventArgs> DownloadCompleted;
        /// <summary>
        /// Event called when a download has been updated.
        /// </summary>
        public event EventHandler<Embedded.WebBrowser.DownloadEventArgs> DownloadUpdated;


        /// <summary>
        /// Occurs before a download begins.
        /// </summary>
        /// <param name="browser">The browser</param>
        /// <param name="downloadItem">The download item</param>
        /// <param name="suggestedName">The suggested name for the download.</param>
        /// <param name="callback">The callback to be invoked to continue or cancel the download.</param>
        protected override void OnBeforeDownload(
            CefBrowser browser, CefDownloadItem downloadItem,
            string suggestedName, CefBeforeDownloadCallback callback)
        {

            // Using filename suggested by the server.
            callback.Continue(string.Empty, true);
        }


        /// <summary>
        /// Completion raises only DownloadCompleted; other updates raise DownloadUpdated and then
        /// apply any action its handlers chose.
        /// </summary>
        protected override void OnDownloadUpdated(
            Xilium.CefGlue.CefBrowser browser, Xilium.CefGlue.CefDownloadItem downloadItem, 
            Xilium.CefGlue.CefDownloadItemCallback callback)
        {
            
            if (downloadItem.IsComplete)
            {
                OnDownloadCompleted(new Embedded.WebBrowser.DownloadEventArgs(new Embedded.WebBrowser.DownloadItem(downloadItem)));
                // A popup with no document exists only to carry this download, so it is closed
                // once the file finishes; false lets the page's unload handlers run.
                if (browser.IsPopup && (browser.HasDocument == false))
                {
                    // close the popup browser created
                    // to download this file.
                    browser.GetHost().CloseBrowser(false);                    
                }
                    
                // A finished download takes no pause, resume or cancel action.
                return;
            }
            
                    
            // Raised to pass progress update to containing control
            Embedded.WebBrowser.DownloadEventArgs args = new Embedded.WebBrowser.DownloadEventArgs(new Embedded.WebBrowser.DownloadItem(downloadItem));
            // Handlers may set the item's Action, so they must run before the switch reads it.
            if (null != DownloadUpdated)
            {
                DownloadUpdated(this, args);
            }

            // Any other action leaves the download running unchanged.
            switch (args.DownloadItem.Action)
            {
                case Embedded.WebBrowser.DownloadAction.Cancel:
                    callback.Cancel();
                    break;
                case Embedded.WebBrowser.DownloadAction.Pause:
                    callback.Pause();
                    break;
                case Embedded.WebBrowser.DownloadAction.Resume:
                    callback.Resume();
                    break;
            }
        }


        /// <summary>
        /// Raises the <see cref="DownloadCompleted"/> event.
        /// </summary>
        /// <param name="e">A <see cref="Embedded.WebBrowser.DownloadEventArgs"/> that contains the event data.</param>
        private void OnDownloadCompleted(Embedded.WebBrowser.DownloadEventArgs e)
        {
            // Copying to a local first keeps an unsubscribe between the check and the call from
            // leaving a null delegate to invoke.
            System.EventHandler<Embedded.WebBrowser.DownloadEventArgs> handler = DownloadCompleted;
            if (handler != null) handler(this, e);
        }
    }
}
