// Stand-in for CefGlue's browser, host and frame. It renders no HTML and runs no JavaScript: the
// page is shown as plain text in a read-only text box that fills the parent window. Every call
// to the client's handlers happens on the thread of the control that hosts the browser.
namespace Xilium.CefGlue
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public sealed class CefBrowserHost
    {
        private readonly CefBrowser browser;

        internal CefBrowserHost(CefBrowser browser) { this.browser = browser; }

        public static void CreateBrowser(CefWindowInfo windowInfo, CefClient client, CefBrowserSettings settings, string url)
        {
            CefRuntime.EnsureRenderProcess();
            var browser = new CefBrowser(client, Control.FromHandle(windowInfo.ParentHandle));
            browser.Post(() =>
            {
                browser.View.Parent.PerformLayout();
                var lifeSpanHandler = client.GetLifeSpanHandler();
                if (lifeSpanHandler != null) lifeSpanHandler.OnAfterCreated(browser);
                if (!string.IsNullOrEmpty(url)) browser.Navigate(url, true);
            });
        }

        public IntPtr GetWindowHandle() { return browser.View.Handle; }

        /// <summary>
        /// Ignores forceClose and notifies no life span handler, unlike CEF, which calls
        /// OnBeforeClose when a browser closes.
        /// </summary>
        public void CloseBrowser(bool forceClose)
        {
            if (browser.IsClosed) return;
            browser.IsClosed = true;
            browser.View.Parent.Controls.Remove(browser.View);
            browser.View.Dispose();
        }
    }

    public sealed class CefBrowser
    {
        private static readonly Regex scriptElement = new Regex(@"<script[^>]*>(.*?)</script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex dialogCall = new Regex(@"\b(alert|confirm|prompt)\s*\(\s*(?:""((?:[^""\\]|\\.)*)""|'((?:[^'\\]|\\.)*)')\s*\)");
        private readonly List<string> history = new List<string>();
        private int historyIndex = -1;
        private readonly Control parent;
        private readonly CefBrowserHost host;
        private readonly CefFrame mainFrame;
        internal readonly CefClient Client;
        internal readonly TextBox View;
        internal bool IsClosed;

        internal CefBrowser(CefClient client, Control parent)
        {
            Client = client;
            this.parent = parent;
            host = new CefBrowserHost(this);
            mainFrame = new CefFrame(this);
            View = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, ContextMenu = null, ContextMenuStrip = new ContextMenuStrip() };
            View.KeyDown += (sender, e) =>
            {
                if (SendKey(CefKeyEventType.RawKeyDown, (int)e.KeyCode, e.Modifiers)) e.SuppressKeyPress = e.Handled = true;
                else if (e.KeyCode == Keys.Back && CanGoBack) Post(() => Navigate(history[historyIndex - 1], false, -1));
            };
            View.KeyPress += (sender, e) => e.Handled = SendKey(CefKeyEventType.Char, e.KeyChar, Control.ModifierKeys);
            View.KeyUp += (sender, e) => e.Handled = SendKey(CefKeyEventType.KeyUp, (int)e.KeyCode, e.Modifiers);
            View.ContextMenuStrip.Opening += (sender, e) => e.Cancel = !BuildContextMenu();
            parent.Controls.Add(View);
        }

        /// <summary>
        /// Fixed false in this stub; CEF reports true for browsers opened as popups.
        /// </summary>
        public bool IsPopup { get { return false; } }

        public bool HasDocument { get { return mainFrame.Text != null; } }

        internal bool CanGoBack { get { return historyIndex > 0; } }

        internal bool CanGoForward { get { return historyIndex < history.Count - 1; } }

        public CefBrowserHost GetHost() { return host; }

        public CefFrame GetMainFrame() { return mainFrame; }

        internal void Post(Action action)
        {
            parent.BeginInvoke(new Action(() => { if (!IsClosed) action(); }));
        }

        /// <summary>Loads a URL into the main frame; step moves through the history instead of adding to it.</summary>
        internal void Navigate(string url, bool record, int step = 0)
        {
            var loadHandler = Client.GetLoadHandler();
            if (loadHandler != null)
            {
                loadHandler.OnLoadingStateChange(this, true, CanGoBack, CanGoForward);
                loadHandler.OnLoadStart(this, mainFrame);
            }
            string text;
            var status = Loader.Load(this, mainFrame, url, out text);
            if (status >= 0)
            {
                if (record)
                {
                    history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
                    history.Add(url);
                }
                historyIndex += record ? 1 : step;
                mainFrame.Show(url, text);
                if (loadHandler != null) loadHandler.OnLoadEnd(this, mainFrame, status);
                Post(RunScriptDialogs);
            }
            if (loadHandler != null) loadHandler.OnLoadingStateChange(this, false, CanGoBack, CanGoForward);
        }

        private bool SendKey(CefKeyEventType type, int windowsKeyCode, Keys modifiers)
        {
            var keyboardHandler = Client.GetKeyboardHandler();
            if (keyboardHandler == null) return false;
            var flags = CefEventFlags.None;
            if ((modifiers & Keys.Shift) != 0) flags |= CefEventFlags.ShiftDown;
            if ((modifiers & Keys.Control) != 0) flags |= CefEventFlags.ControlDown;
            if ((modifiers & Keys.Alt) != 0) flags |= CefEventFlags.AltDown;
            var keyEvent = new CefKeyEvent { EventType = type, WindowsKeyCode = windowsKeyCode, Modifiers = flags };
            if (type == CefKeyEventType.Char) keyEvent.Character = (char)windowsKeyCode;
            bool isKeyboardShortcut;
            return keyboardHandler.OnPreKeyEvent(this, keyEvent, IntPtr.Zero, out isKeyboardShortcut)
                || keyboardHandler.OnKeyEvent(this, keyEvent, IntPtr.Zero);
        }

        /// <summary>Fills the text box's menu with what the context menu handler leaves; false when nothing is left.</summary>
        private bool BuildContextMenu()
        {
            var model = new CefMenuModel();
            model.Items.AddRange(new[] { "Back", "Forward", "Reload" });
            var contextMenuHandler = Client.GetContextMenuHandler();
            if (contextMenuHandler != null) contextMenuHandler.OnBeforeContextMenu(this, mainFrame, new CefContextMenuParams(), model);
            View.ContextMenuStrip.Items.Clear();
            foreach (var item in model.Items)
            {
                var command = item;
                View.ContextMenuStrip.Items.Add(command, null, (sender, e) => Post(() =>
                {
                    if (command == "Back" && CanGoBack) Navigate(history[historyIndex - 1], false, -1);
                    else if (command == "Forward" && CanGoForward) Navigate(history[historyIndex + 1], false, 1);
                    else if (command == "Reload" && historyIndex >= 0) Navigate(history[historyIndex], false);
                }));
            }
            return model.Items.Count > 0;
        }

        /// <summary>Raises, in order, the alert, confirm and prompt calls with one string literal in the page's script elements.</summary>
        private void RunScriptDialogs()
        {
            var jsDialogHandler = Client.GetJSDialogHandler();
            if (jsDialogHandler == null || mainFrame.Text == null) return;
            foreach (Match script in scriptElement.Matches(mainFrame.Text))
            {
                foreach (Match call in dialogCall.Matches(script.Groups[1].Value))
                {
                    if (IsClosed) return;
                    var type = (CefJSDialogType)Enum.Parse(typeof(CefJSDialogType), call.Groups[1].Value, true);
                    var message = Regex.Unescape(call.Groups[2].Success ? call.Groups[2].Value : call.Groups[3].Value);
                    bool suppressMessage;
                    // The handler's return value is ignored, so no default dialog appears; CEF
                    // shows its own dialog when OnJSDialog returns false.
                    jsDialogHandler.OnJSDialog(this, mainFrame.Url, string.Empty, type, message, string.Empty, new CefJSDialogCallback(), out suppressMessage);
                }
            }
        }
    }

    public sealed class CefFrame
    {
        private readonly CefBrowser browser;

        internal CefFrame(CefBrowser browser) { this.browser = browser; }

        public string Url { get; private set; }

        /// <summary>
        /// Fixed true here, as there is only one frame; in CEF it is true only for the main frame.
        /// </summary>
        public bool IsMain { get { return true; } }

        /// <summary>The document as received; null before the first load.</summary>
        internal string Text { get; private set; }

        /// <summary>
        /// Only shows the text: no load events are raised and history is unchanged, unlike CEF,
        /// which loads it as a page.
        /// </summary>
        public void LoadString(string stringVal, string url) { Show(url, stringVal); }

        /// <summary>
        /// Passes the document as received, markup included; CEF's GetText gives the frame's text
        /// content and GetSource its markup.
        /// </summary>
        public void GetText(CefStringVisitor visitor) { browser.Post(() => visitor.Visit(Text ?? string.Empty)); }

        internal void Show(string url, string text)
        {
            Url = url;
            Text = text;
            browser.View.Text = Regex.Replace(text, @"\r?\n", Environment.NewLine);
        }
    }
}
