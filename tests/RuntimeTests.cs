/*
 * Checks process-wide behavior of the embedded runtime: the command line given to child processes,
 * the certificate-error decision, the shared cookie store and the resource scheme. Several tests
 * touch global state, such as CEF itself, Console.Error, static WebBrowserManager settings and
 * files in the base or temp folders, and put it back in finally blocks. The certificate test needs
 * the openssl program on the path to create a self-signed certificate and serve TLS on a free
 * local port.
 */
namespace Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using Embedded.WebBrowser;
    using Xilium.CefGlue;
    using Xunit;

    public class RuntimeTests
    {
        [Fact]
        public void ChildProcessCommandLineCarriesTheHostSwitches()
        {
            // Standard error is captured into a StringWriter. The test expects one of its lines to
            // equal the renderer's command line: the host path followed by the switches.
            var error = new StringWriter();
            var standardError = Console.Error;
            WebBrowserManager.HostApplicationPath = "/opt/host/Host.exe";
            Console.SetError(error);
            try
            {
                // CEF is shut down and started again after HostApplicationPath is set. The page
                // opened afterwards is expected to produce the renderer line in the captured
                // output.
                CefRuntime.Shutdown();
                Page.StartCef();
                using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
                using (var page = new Page(server.Url))
                {
                    Assert.Contains("/opt/host/Host.exe --type=renderer --no-sandbox --disable-pdf-extension", error.ToString().Split('\n'));
                }
            }
            finally
            {
                Console.SetError(standardError);
                // Restoring the console and clearing the path keep later tests from writing into
                // the captured writer or seeing this test's host path.
                WebBrowserManager.HostApplicationPath = null;
            }
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 200)]
        public void CertificateErrorLoadsThePageOnlyWhenContinued(bool accept, int status)
        {
            // A fresh folder under the temp path holds the key and certificate. openssl req writes
            // both there, valid for one day with CN localhost, and the test waits for it to exit
            // before starting the server.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=localhost", folder).WaitForExit();
            var port = Server.FreePort();
            // openssl s_server answers with a status page on the chosen port, and CanConnect is
            // polled until that port accepts connections.
            using (var tls = Run("openssl", "s_server -quiet -www -accept 127.0.0.1:" + port + " -cert cert.pem -key key.pem", folder))
            {
                try
                {
                    Page.WaitFor(() => CanConnect(port));
                    using (var page = new Page("https://127.0.0.1:" + port + "/"))
                    {
                        var loadEnd = -1;
                        // Setting Continue decides the load: when refused, LoadEnd reports 0, and
                        // when accepted, it reports 200, as the two InlineData cases expect.
                        page.Browser.CertificateError += (sender, e) => e.Continue = accept;
                        page.Browser.LoadEnd += (sender, e) => loadEnd = e.HttpStatusCode;
                        Page.WaitFor(() => loadEnd != -1);
                        Assert.Equal(status, loadEnd);
                    }
                }
                finally
                {
                    // The server process is killed before its folder is deleted.
                    tls.Kill();
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void GetCookiesReturnsTheCookiesThatResponsesSet()
        {
            // The cookie store must start empty in this process, so the single cookie found later
            // can only come from this server's Set-Cookie header.
            Assert.Empty(WebBrowserManager.GetCookies());
            using (var server = new Server(context =>
            {
                context.Response.Headers.Add("Set-Cookie", "session=abc; Path=/; HttpOnly");
                Server.Send(context, 200, "<p>hello</p>");
            }))
            using (var page = new Page(server.Url))
            {
                Page.WaitFor(() => page.Text == "<p>hello</p>");
                var cookie = Assert.Single(WebBrowserManager.GetCookies());
                Assert.Equal(new object[] { "session", "abc", "127.0.0.1", "/", true, null },
                    new object[] { cookie.Name, cookie.Value, cookie.Domain, cookie.Path, cookie.HttpOnly, cookie.Expires });
            }
        }

        [Fact]
        public void ResourceSchemeAnswersWithTheFileUnderTheBaseFolder()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resource-page.html");
            File.WriteAllText(file, "<p>from a file</p>");
            try
            {
                // Two pages load at once. The file written into the base directory must be served
                // as is, and a name with no matching file must end with status 404.
                using (var found = new Page("resource://resource-page.html"))
                using (var missing = new Page("resource://no-such-page.html"))
                {
                    var missingStatus = -1;
                    missing.Browser.LoadEnd += (sender, e) => missingStatus = e.HttpStatusCode;
                    Page.WaitFor(() => found.Text == "<p>from a file</p>" && missingStatus == 404);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Output and error streams are redirected so that openssl's text stays out of the test
        /// run.
        /// </summary>
        private static Process Run(string program, string arguments, string folder)
        {
            var start = new ProcessStartInfo(program, arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            return Process.Start(start);
        }

        /// <summary>
        /// Sleeps 50 ms after a refused connection so that WaitFor's polling does not spin.
        /// </summary>
        private static bool CanConnect(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
                return false;
            }
        }
    }
}
