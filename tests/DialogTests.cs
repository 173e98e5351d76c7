/*
 * Drives the browser's handling of JavaScript dialogs by serving pages that run a given script.
 * Subscribers to JsAlert, JsConfirm and JsRunResultReceived are expected to see the dialogs in
 * script order. With no subscriber, message boxes captioned CustomCMS appear. An alert whose
 * message starts with "msisdn.js|" leads to a print of the text after the bar: through the
 * creator's RichEditControl in RichEdit mode, or through a hidden WebBrowser on the form in Common
 * mode.
 */
namespace Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraRichEdit;
    using Embedded.WebBrowser;
    using Xunit;

    public class DialogTests
    {
        /// <summary>
        /// The script runs as soon as the page loads, so each test subscribes right after creating
        /// the page and then waits for the events.
        /// </summary>
        private static Server ScriptServer(string script)
        {
            return new Server(context => Server.Send(context, 200, "<p>page</p><script>" + script + "</script>"));
        }

        [Fact]
        public void ScriptDialogsReachTheSubscribersInOrder()
        {
            // The third alert has the "js|" prefix, and the test expects it on JsRunResultReceived
            // with only the text after the bar ("42"), not on JsAlert.
            using (var server = ScriptServer("alert(\"hi\"); confirm('sure?'); alert(\"js|42\");"))
            using (var page = new Page(server.Url))
            {
                var events = new List<string>();
                var dialogs = page.Browser.JSDialogHandler;
                dialogs.JsAlert += (sender, e) => { events.Add("alert " + e.Message); e.Handled = true; };
                // Result = true answers the confirm as if OK were pressed; Handled marks the
                // dialog as answered by the subscriber.
                dialogs.JsConfirm += (sender, e) => { events.Add("confirm " + e.Message); e.Handled = true; e.Result = true; };
                dialogs.JsRunResultReceived += (sender, e) => events.Add("result " + e.Result);
                Page.WaitFor(() => events.Count == 3);
                Assert.Equal(new[] { "alert hi", "confirm sure?", "result 42" }, events);
            }
        }

        [Fact]
        public void UnhandledDialogsShowMessageBoxes()
        {
            var shown = new List<string>();
            // Every dialog shown is recorded as its caption and its button texts, then closed with
            // OK; a prompt is expected to show only an OK button.
            using (Page.AnswerDialogs(dialog =>
            {
                shown.Add(dialog.Text + ": " + string.Join(" ", dialog.Controls.OfType<Button>().Select(button => button.Text)));
                Page.Click(dialog, "OK");
            }))
            using (var server = ScriptServer("alert(\"hello\"); confirm(\"sure?\"); prompt(\"name?\");"))
            using (var page = new Page(server.Url))
            {
                Page.WaitFor(() => shown.Count == 3);
                Assert.Equal(new[] { "CustomCMS: OK", "CustomCMS: OK Cancel", "CustomCMS: OK" }, shown);
            }
        }

        /// <summary>
        /// Hands out the same RichEditControl each time, so the test can check that the preview
        /// used exactly this control.
        /// </summary>
        private class Creator : IRichEditControlCreator
        {
            public readonly RichEditControl Control = new RichEditControl();

            public RichEditControl CreateRichEditControl()
            {
                return Control;
            }
        }

        [Fact]
        public void MsisdnAlertShowsTheRichEditPrintPreviewOfTheText()
        {
            var creator = new Creator();
            // Static settings, restored in the finally block so that later tests run in Common
            // mode with no creator.
            WebBrowserManager.PrintPreviewMode = PrintPreviewMode.RichEdit;
            WebBrowserManager.RichEditControlCreator = creator;
            var previews = 0;
            try
            {
                // Counts print preview dialogs and closes every dialog, so the test never blocks
                // on a modal window.
                using (Page.AnswerDialogs(dialog => { previews += dialog is PrintPreviewDialog ? 1 : 0; dialog.Close(); }))
                using (var server = ScriptServer("alert(\"msisdn.js|0123 4567\");"))
                using (var page = new Page(server.Url))
                {
                    BeforePrintPreviewEventArgs before = null;
                    page.Browser.JSDialogHandler.BeforePrintPreview += (sender, e) => before = e;
                    Page.WaitFor(() => previews == 1);
                    // The BeforePrintPreview arguments carry the text after "msisdn.js|" and the
                    // creator's control, whose HtmlText is expected to hold that text.
                    Assert.Equal("0123 4567", before.PrintText);
                    Assert.Same(creator.Control, before.RichEditControl);
                    Assert.Equal("0123 4567", creator.Control.HtmlText);
                }
            }
            finally
            {
                WebBrowserManager.PrintPreviewMode = PrintPreviewMode.Common;
                WebBrowserManager.RichEditControlCreator = null;
            }
        }

        [Fact]
        public void MsisdnAlertInCommonModePrintsThroughAWebBrowser()
        {
            using (var server = ScriptServer("alert(\"msisdn.js|0123\");"))
            using (var page = new Page(server.Url))
            {
                // The default Common mode prints through a WebBrowser added to the form, and the
                // test expects it to stay hidden.
                Page.WaitFor(() => page.Form.Controls.OfType<WebBrowser>().Any());
                Assert.False(page.Form.Controls.OfType<WebBrowser>().Single().Visible);
            }
        }
    }
}
