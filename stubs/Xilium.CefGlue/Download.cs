// Stand-in for CEF's download manager: asks the download handler, gets the path from the dialog
// handler when a dialog is asked for (or from its own dialog when that handler returns false),
// then writes the body in parts on the browser's thread, with an update after each part, until
// it is complete or cancelled.
namespace Xilium.CefGlue
{
    using System;
    using System.IO;
    using System.Net;
    using System.Windows.Forms;

    internal static class Download
    {
        private const int PartSize = 16 * 1024;

        public static void Start(CefBrowser browser, WebResponse response, string url, string suggestedName)
        {
            var downloadHandler = browser.Client.GetDownloadHandler();
            var item = new CefDownloadItem { Url = url, TotalBytes = response.ContentLength };
            var beforeCallback = new CefBeforeDownloadCallback();
            if (downloadHandler != null) downloadHandler.OnBeforeDownload(browser, item, suggestedName, beforeCallback);
            var path = string.IsNullOrEmpty(beforeCallback.DownloadPath)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", suggestedName)
                : beforeCallback.DownloadPath;
            var dialogHandler = browser.Client.GetDialogHandler();
            if (beforeCallback.Continued && beforeCallback.ShowDialog && dialogHandler != null)
            {
                var fileCallback = new CefFileDialogCallback();
                if (!dialogHandler.OnFileDialog(browser, CefFileDialogMode.Save, null, path, new string[0], 0, fileCallback))
                {
                    // A handler that returns false leaves the dialog to the browser, which shows its own.
                    using (var dialog = new SaveFileDialog { FileName = Path.GetFileName(path) })
                    {
                        fileCallback.Continue(0, dialog.ShowDialog() == DialogResult.OK ? dialog.FileNames : null);
                    }
                }
                path = fileCallback.FilePaths != null && fileCallback.FilePaths.Length > 0 ? fileCallback.FilePaths[0] : null;
            }
            if (!beforeCallback.Continued || path == null)
            {
                response.Close();
                return;
            }

            item.FullPath = path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var input = response.GetResponseStream();
            var output = File.Create(path);
            var itemCallback = new CefDownloadItemCallback();
            var buffer = new byte[PartSize];
            var timer = new Timer { Interval = 20 };
            timer.Tick += (sender, e) =>
            {
                if (itemCallback.Canceled || browser.IsClosed)
                {
                    timer.Dispose();
                    response.Close();
                    output.Dispose();
                    File.Delete(path);
                    return;
                }
                if (!itemCallback.Paused)
                {
                    var count = input.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, count);
                    item.ReceivedBytes += count;
                    if (count == 0)
                    {
                        timer.Dispose();
                        response.Close();
                        output.Dispose();
                        item.TotalBytes = item.ReceivedBytes;
                        item.IsComplete = true;
                    }
                }
                downloadHandler.OnDownloadUpdated(browser, item, itemCallback);
            };
            timer.Start();
        }
    }
}
