/*
 * Checks how the embedded browser's view handles keyboard and context-menu window messages. Each
 * test starts a local Server that returns a fixed paragraph and opens it through OpenPage. It
 * takes the browser's first child control as the view and feeds raw messages straight into that
 * view's window procedure with Page.Send. It then asserts on the events the browser control
 * raises.
 */
namespace Tests
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Embedded.WebBrowser;
    using Xunit;

    public class InputTests
    {
        /// <summary>
        /// These are Win32 message numbers handed to Page.Send. The key messages carry the
        /// virtual-key code or the character in wParam, and WM_CONTEXTMENU is sent with wParam 0.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_CHAR = 0x0102, WM_CONTEXTMENU = 0x007B;

        /// <summary>
        /// Waits until the view shows the served paragraph, so Browser.Controls[0] exists before a
        /// test sends messages to it. Page.WaitFor fails the test after ten seconds.
        /// </summary>
        private static Page OpenPage(Server server)
        {
            var page = new Page(server.Url);
            Page.WaitFor(() => page.Text == "<p>hello</p>");
            return page;
        }

        [Fact]
        public void KeysInThePageAreRaisedAsTheControlsKeyEvents()
        {
            using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
            using (var page = OpenPage(server))
            {
                var keys = new List<string>();
                page.Browser.KeyDown += (sender, e) => keys.Add("down " + e.KeyData);
                page.Browser.KeyUp += (sender, e) => keys.Add("up " + e.KeyData);
                page.Browser.KeyPress += (sender, e) => keys.Add("press " + e.KeyChar);
                var view = page.Browser.Controls[0];
                // Down, char and up are sent in the order a real key press produces them, and the
                // expected list keeps that order with KeyData A and KeyChar 'a'.
                Page.Send(view, WM_KEYDOWN, (int)Keys.A);
                Page.Send(view, WM_CHAR, 'a');
                Page.Send(view, WM_KEYUP, (int)Keys.A);
                Assert.Equal(new[] { "down A", "press a", "up A" }, keys);
            }
        }

        [Fact]
        public void BackspaceReachesThePageOnlyWithBackspaceNavigation()
        {
            using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
            using (var page = OpenPage(server))
            {
                var keys = new List<Keys>();
                page.Browser.KeyDown += (sender, e) => keys.Add(e.KeyCode);
                var view = page.Browser.Controls[0];
                // With the default setting, the Back key must not reach KeyDown at all.
                Page.Send(view, WM_KEYDOWN, (int)Keys.Back);
                Assert.Empty(keys);
                // The setting is static, so the finally block sets it back to false for the other
                // tests in the process.
                WebBrowserManager.BackspaceNavigation = true;
                try
                {
                    Page.Send(view, WM_KEYDOWN, (int)Keys.Back);
                    Assert.Equal(Keys.Back, Assert.Single(keys));
                }
                finally
                {
                    WebBrowserManager.BackspaceNavigation = false;
                }
            }
        }

        [Fact]
        public void RightClickShowsNoContextMenu()
        {
            using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
            using (var page = OpenPage(server))
            {
                var view = page.Browser.Controls[0];
                bool? canceled = null;
                view.ContextMenuStrip.Opening += (sender, e) => canceled = e.Cancel;
                Page.Send(view, WM_CONTEXTMENU, 0);
                // Opening may fire after Send returns, so the test pumps messages until the
                // handler has recorded Cancel.
                Page.WaitFor(() => canceled != null);
                Assert.True(canceled);
                Assert.False(view.ContextMenuStrip.Visible);
            }
        }
    }
}
