/*
 * Intercepts JavaScript alert, confirm and prompt dialogs from CEF and turns them into .NET events
 * or WinForms message boxes. Alerts also work as a message channel. An alert prefixed with
 * msisdn.js| starts a print preview on the UI thread, through either a hidden WinForms WebBrowser
 * or a rich-edit control depending on WebBrowserManager.PrintPreviewMode. An alert prefixed with
 * js| raises JsRunResultReceived. Other alerts and all confirms go to subscribers first, and a
 * subscriber can mark them handled to replace the default message box.
 */
namespace Embedded.WebBrowser
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.XtraRichEdit;
    using Xilium.CefGlue;

    public class JSDialogHandler : CefJSDialogHandler
    {
        public event EventHandler<JsAlertEventArgs> JsAlert;

        public event EventHandler<JsConfirmEventArgs> JsConfirm;

        public event EventHandler<BeforePrintPreviewEventArgs> BeforePrintPreview;

        /// <summary>
        /// Returning false with suppress_message set to true makes CEF show no dialog of its own.
        /// Only the confirm branch returns true, because it has already answered through
        /// callback.Continue.
        /// </summary>
        protected override bool OnJSDialog(CefBrowser browser, string originUrl, string acceptLang, CefJSDialogType dialogType, string message_text, string default_prompt_text, CefJSDialogCallback callback, out bool suppress_message)
        {
            switch (dialogType)
            {
                case CefJSDialogType.Alert:
                    // The null check guards only the prefix tests, so a null alert still reaches
                    // subscribers, and the message box then shows Unknown.
                    if (message_text != null)
                    {
                        if (message_text.StartsWith("msisdn.js|"))
                        {
                            // For example, msisdn.js|abc yields abc as the text to print.
                            string phone = message_text.Substring("msisdn.js|".Length);
                            // The preview code creates WinForms controls, so Invoke runs it on the
                            // thread of the first open form and blocks this CEF callback until the
                            // delegate returns.
                            Application.OpenForms[0].Invoke(new Action(() =>
                            {
                                if (WebBrowserManager.PrintPreviewMode == PrintPreviewMode.Common)
                                {
                                    foreach (Form openForm in Application.OpenForms)
                                    {
                                        // Only the first visible form hosts the hidden browser; if
                                        // no form is visible, no preview is shown.
                                        if (openForm.Visible) { this.ShowWebBrowserPrintPreview(openForm, phone); break; }
                                    }
                                }
                                else
                                {
                                    this.ShowRichEditPrintPreview(browser, phone);
                                }
                            }));
                            suppress_message = true;
                            return false;
                        }
                        else if (message_text.StartsWith("js|"))
                        {
                            // For js|42|x the parts are js, 42 and x, so only 42 is passed on and
                            // text after a second bar is dropped; js| alone gives an empty result.
                            var parts = message_text.Split('|');
                            if (parts.Length > 1)
                            {
                                this.OnJsRunResultReceived(this, new JsRunResultReceiveEventArgs(parts[1]));
                            }
                            suppress_message = true;
                            return false;
                        }
                    }

                    var alertArg = new JsAlertEventArgs(message_text);
                    // Alert subscribers receive the CefBrowser as sender, whereas confirm
                    // subscribers receive this handler.
                    this.OnJsAlert(browser, alertArg);

                    if (!alertArg.Handled)
                    {
                        MessageBox.Show(message_text ?? "Unknown", HsLanguage.EL94duRTfC("CustomCMS"));
                    }
                    suppress_message = true;
                    return false;

                case CefJSDialogType.Confirm:
                    var confirmArg = new JsConfirmEventArgs(message_text);
                    this.OnJsConfirm(this, confirmArg);

                    if (!confirmArg.Handled)
                    {
                        // OK maps to true and Cancel to false for the page's confirm call.
                        var result = MessageBox.Show(message_text, HsLanguage.EL94duRTfC("CustomCMS"), MessageBoxButtons.OKCancel);
                        if (result == DialogResult.OK) { callback.Continue(true, string.Empty); }
                        else { callback.Continue(false, string.Empty); }
                    }
                    else
                    {
                        // A subscriber that set Handled supplies the answer through
                        // confirmArg.Result.
                        callback.Continue(confirmArg.Result, string.Empty);
                    }
                    suppress_message = false;
                    return true;

                case CefJSDialogType.Prompt:
                    // Prompts only show a message box, then fall through to the suppressing return
                    // below.
                    MessageBox.Show(HsLanguage.EL94duRTfC("BeforeUnload"), HsLanguage.EL94duRTfC("CustomCMS"));
                    break;
            }

            suppress_message = true;
            return false;
        }

        private void ShowWebBrowserPrintPreview(Form openForm, string printText)
        {
                // The text is written as UTF-8 to a uniquely named .txt file in the temp folder,
                // so the WinForms WebBrowser can load it by path.
                var fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".txt");
                File.WriteAllText(fileName, printText, System.Text.Encoding.UTF8);
                WebBrowser tempPrinter = new WebBrowser();

                // The browser is added hidden, so it can load and print without appearing on the
                // form.
                openForm.Controls.Add(tempPrinter);
                tempPrinter.Visible = false;
                tempPrinter.Dock = DockStyle.Fill;

                // The completion handler is attached before Navigate, so the load event cannot be
                // missed.
                tempPrinter.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnPrintDocumentCompleted);
                tempPrinter.ScriptErrorsSuppressed = true;
                tempPrinter.Navigate(fileName);
        }

        private void ShowRichEditPrintPreview(CefBrowser browser, string printText)
        {
            // When WebBrowserManager.RichEditControlCreator is set, it supplies the control;
            // otherwise a plain RichEditControl is used.
            var control = WebBrowserManager.RichEditControlCreator == null ? new RichEditControl() : WebBrowserManager.RichEditControlCreator.CreateRichEditControl();
            var args = new BeforePrintPreviewEventArgs(control, printText);
            this.OnBeforePrintPreview(browser, args);
            try
            {
                // Handled means subscribers filled the control; otherwise printText is loaded as
                // HTML.
                if (args.Handled)
                {
                    control.ShowPrintPreview();
                }
                else
                {
                    control.HtmlText = printText;
                    control.ShowPrintPreview();
                }
            }
            catch
            {
            }
        }

        protected virtual void OnJsAlert(object sender, JsAlertEventArgs e)
        {
            if (this.JsAlert != null)
            {
                this.JsAlert(sender, e);
            }
        }

        protected virtual void OnJsConfirm(object sender, JsConfirmEventArgs e)
        {
            if (this.JsConfirm != null)
            {
                this.JsConfirm(sender, e);
            }
        }

        private void OnPrintDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Runs when a temp document finishes loading, then opens the WinForms print preview
            // dialog for that browser.
            Native.Input.WritePageSetup(true, "", "");

            var browser = sender as WebBrowser;
            if (browser != null)
            {
                browser.ShowPrintPreviewDialog();
            }
        }

        protected override bool OnBeforeUnloadDialog(CefBrowser browser, string messageText, bool isReload, CefJSDialogCallback callback)
        {
            // Returning false leaves before-unload dialogs to CEF's default behaviour.
            return false;
        }

        protected override void OnDialogClosed(CefBrowser browser)
        {
        }

        protected override void OnResetDialogState(CefBrowser browser)
        {
        }

        public event EventHandler<JsRunResultReceiveEventArgs> JsRunResultReceived;

        /// <summary>
        /// Raised for alerts prefixed with js|, with this handler as sender.
        /// </summary>
        protected virtual void OnJsRunResultReceived(object sender, JsRunResultReceiveEventArgs e)
        {
            if (this.JsRunResultReceived != null)
            {
                this.JsRunResultReceived(sender, e);
            }
        }

        protected virtual void OnBeforePrintPreview(object sender, BeforePrintPreviewEventArgs e)
        {
            if (this.BeforePrintPreview != null)
            {
                this.BeforePrintPreview(sender, e);
            }
        }
    }
}
