/*
 * Test collections run one after another, since the dialog tests change process-wide
 * WebBrowserManager settings. The one test here expects the browser as the control's first child,
 * filling it, with the start URL and back color passed on; once the page text has arrived, it
 * expects the browser's inner window to fill its client area and the address to be set.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    using System.Drawing;
    using System.Windows.Forms;
    using Xunit;

    public class BrowserControlTests
    {
        [Fact]
        public void HostsTheBrowserWindowWithTheStartUrlAndBackColor()
        {
            using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
            using (var page = new Page(server.Url))
            {
                page.Control.BackColor = Color.Red;

                Assert.Same(page.Browser, page.Control.Controls[0]);
                Assert.Equal(DockStyle.Fill, page.Browser.Dock);
                Assert.Equal(server.Url, page.Browser.StartUrl);
                Assert.Equal(Color.Red, page.Browser.BackColor);
                Page.WaitFor(() => page.Text == "<p>hello</p>");
                Assert.Equal(page.Browser.ClientRectangle, page.Browser.Controls[0].Bounds);
                Assert.Equal(server.Url, page.Browser.Address);
            }
        }
    }
}
