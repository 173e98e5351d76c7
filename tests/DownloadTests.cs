/*
 * Checks the download path for a response sent as an attachment: a save dialog answered with a
 * temporary path, updates reported as the body arrives in parts, and the completed file's
 * contents. Other tests cancel the dialog, which should stop the download before any update, and
 * pause, resume and cancel a running download through DownloadItem.Action.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Embedded.WebBrowser;
    using Xunit;

    public class DownloadTests
    {
        /// <summary>
        /// 100000 bytes holding i mod 256, large enough to take several parts of at most 16 KiB
        /// each.
        /// </summary>
        private static readonly byte[] body = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();

        private static Server AttachmentServer()
        {
            return new Server(context =>
            {
                // The attachment header makes the response a download, and its filename becomes
                // the suggested name that SaveAs checks.
                context.Response.AddHeader("Content-Disposition", "attachment; filename=\"data.bin\"");
                // A known length makes TotalBytes positive, so PercentComplete is a number from
                // the first update rather than -1.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
        }

        /// <summary>Answers the save dialog with the path, after checking the server's name in it.</summary>
        private static IDisposable SaveAs(string path)
        {
            return Page.AnswerDialogs(dialog =>
            {
                // The file-name box is taken to be the first combo box that can be typed into,
                // since a DropDownList box cannot be.
                var fileName = dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle != ComboBoxStyle.DropDownList);
                Assert.Equal("data.bin", fileName.Text);
                fileName.Text = path;
                Page.Click(dialog, "Save");
            });
        }

        [Fact]
        public void AttachmentIsSavedWhereTheSaveDialogSaysInParts()
        {
            // A fresh name under the temp folder keeps runs from meeting files left by earlier
            // ones.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            using (SaveAs(path))
            using (var server = AttachmentServer())
            using (var page = new Page(server.Url))
            {
                var updates = new List<int>();
                DownloadItem completed = null;
                page.Browser.DownloadUpdated += (sender, e) => updates.Add(e.DownloadItem.PercentComplete);
                page.Browser.DownloadCompleted += (sender, e) => completed = e.DownloadItem;
                Page.WaitFor(() => completed != null);
                // More than two updates, with the first below 100, show that the body came in
                // parts.
                Assert.True(updates.Count > 2 && updates[0] < 100);
                // On completion TotalBytes is set to ReceivedBytes, so PercentComplete is 100000 *
                // 100 / 100000 = 100.
                Assert.Equal(new object[] { path, 100, true }, new object[] { completed.FullPath, completed.PercentComplete, completed.IsComplete });
                Assert.Equal(body, File.ReadAllBytes(path));
                File.Delete(path);
            }
        }

        [Fact]
        public void CancelingTheSaveDialogAsksNoMoreAndSavesNothing()
        {
            var dialogs = 0;
            // Cancel leaves no path, so the response is closed with no update and no file.
            using (Page.AnswerDialogs(dialog => { dialogs++; Page.Click(dialog, "Cancel"); }))
            using (var server = AttachmentServer())
            using (var page = new Page(server.Url))
            {
                var updated = false;
                page.Browser.DownloadUpdated += (sender, e) => updated = true;
                Page.WaitFor(() => dialogs == 1);
                // A further second of waiting gives a second dialog or a late update time to show
                // up before the counts are checked.
                var end = DateTime.Now.AddSeconds(1);
                Page.WaitFor(() => DateTime.Now > end);
                Assert.Equal(1, dialogs);
                Assert.False(updated);
            }
        }

        [Fact]
        public void DownloadActionsPauseResumeAndCancel()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            using (SaveAs(path))
            using (var server = AttachmentServer())
            using (var page = new Page(server.Url))
            {
                var updates = new List<int>();
                var completed = false;
                page.Browser.DownloadCompleted += (sender, e) => completed = true;
                page.Browser.DownloadUpdated += (sender, e) =>
                {
                    updates.Add(e.DownloadItem.PercentComplete);
                    // The test expects Pause to stop reading while updates go on: updates 2 to 4
                    // repeat the first value, Resume lets update 5 show more bytes, and Cancel
                    // there removes the file before any further update.
                    if (updates.Count == 1) e.DownloadItem.Action = DownloadAction.Pause;
                    if (updates.Count == 4) e.DownloadItem.Action = DownloadAction.Resume;
                    if (updates.Count == 5) e.DownloadItem.Action = DownloadAction.Cancel;
                };
                Page.WaitFor(() => updates.Count == 5 && !File.Exists(path));
                Assert.Equal(new[] { updates[0], updates[0], updates[0] }, updates.Skip(1).Take(3));
                Assert.True(updates[4] > updates[0]);
                Page.WaitFor(() => updates.Count == 5);
                Assert.False(completed);
            }
        }
    }
}
