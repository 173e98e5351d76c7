/*
 * Checks what the browser shows and raises while loading pages from a local Server. It covers the
 * error page built for failed or empty responses, where that page comes from, the loading events
 * and their order, and the Accept-Language header sent for the configured locale. Tests that
 * change a static WebBrowserManager setting, or write a file beside the library, undo it in a
 * finally block so later tests start from the same state.
 */
namespace Tests
{
    using System.Collections.Generic;
    using System.IO;
    using Embedded.WebBrowser;
    using TORREBEX.WebBrowser;
    using Xunit;

    public class LoadTests
    {
        [Fact]
        public void EmptyErrorResponseShowsTheErrorPageWithCodeAndAddress()
        {
            using (var server = new Server(context => Server.Send(context, 404, "")))
            using (var page = new Page(server.Url + "missing"))
            {
                // An empty 404 body yields the error page, recognised by its marker comment. That
                // page must name the status and the requested address, while Address stays on that
                // same address.
                Page.WaitFor(() => page.Text.Contains("<!-- FOR_SERVER_ERROR_PAGE -->"));
                Assert.Contains("404", page.Text);
                Assert.Contains(server.Url + "missing", page.Text);
                Assert.Equal(server.Url + "missing", page.Browser.Address);
            }
        }

        [Fact]
        public void ServerErrorPageStaysUnlessIgnoreServerErrorPage()
        {
            using (var server = new Server(context => Server.Send(context, 500, "<p>server says no</p>")))
            using (var kept = new Page(server.Url))
            using (var replaced = new Page(server.Url))
            {
                // Both pages get the same 500 response with a body. Only the one with
                // IgnoreServerErrorPage set is expected to swap the body for the error page, while
                // kept shows the server's paragraph unchanged.
                replaced.Browser.IgnoreServerErrorPage = true;
                Page.WaitFor(() => replaced.Text.Contains("<!-- FOR_SERVER_ERROR_PAGE -->"));
                Assert.Contains("500", replaced.Text);
                Assert.Equal("<p>server says no</p>", kept.Text);
            }
        }

        [Fact]
        public void ErrorPageBesideTheLibraryWinsOverTheEmbeddedOne()
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(CefWebBrowser).Assembly.Location), "cef_errorpage.html");
            // The placeholder comment is expected to be replaced by the status code, so a 403
            // turns this file into exactly "own page 403". Deleting it in finally lets other tests
            // get the embedded page again.
            File.WriteAllText(file, "own page <!-- CODE -->");
            try
            {
                using (var server = new Server(context => Server.Send(context, 403, "")))
                using (var page = new Page(server.Url))
                {
                    Page.WaitFor(() => page.Text == "own page 403");
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoadRaisesLoadingStateChangedAndLoadEnd()
        {
            using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
            using (var page = new Page(server.Url))
            {
                var events = new List<string>();
                page.Browser.LoadingStateChanged += (sender, e) => events.Add("loading " + e.IsLoading);
                page.Browser.LoadEnd += (sender, e) => events.Add("end " + e.HttpStatusCode);
                // Handlers are attached right after construction, and exactly three events are
                // expected in order: loading starts, the load ends with 200, then loading stops.
                Page.WaitFor(() => events.Count == 3);
                Assert.Equal(new[] { "loading True", "end 200", "loading False" }, events);
            }
        }

        [Theory]
        [InlineData("zh-CN", "zh-CN,zh;q=0.8")]
        [InlineData("de", "de,en;q=0.8")]
        public void RequestsCarryAcceptLanguageFromTheLocale(string locale, string acceptLanguage)
        {
            // Each case maps a locale to the header it produces: "de" adds English at q=0.8, and
            // "zh-CN" adds the bare language "zh".
            WebBrowserManager.Locale = locale;
            try
            {
                using (var server = new Server(context => Server.Send(context, 200, "<p>hello</p>")))
                using (var page = new Page(server.Url))
                {
                    // The server thread sets LastHeaders before it answers, so a non-null value
                    // means the request has arrived.
                    Page.WaitFor(() => server.LastHeaders != null);
                    Assert.Equal(acceptLanguage, server.LastHeaders["Accept-Language"]);
                }
            }
            finally
            {
                WebBrowserManager.Locale = "en-US";
            }
        }
    }
}
