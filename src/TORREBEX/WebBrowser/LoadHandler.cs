/*
 * Shows an HTML error page in place of a failed main-frame load, and passes load completion and
 * loading-state changes on as .NET events. It keeps the owning CefWebBrowser so it can read
 * Address and IgnoreServerErrorPage. When a main-frame load ends with a failing status, it reads
 * the frame's text through a visitor callback, and that callback decides whether to load the error
 * page. LoadEnded is raised for every frame whatever the outcome.
 */
using System;
using Xilium.CefGlue;
using System.Reflection;
using System.IO;
using System.Text;
using System.Net;
using TORREBEX.WebBrowser.Properties;
namespace TORREBEX.WebBrowser
{
    internal class LoadHandler : CefLoadHandler
    {
        CefWebBrowser _cefWebBrowser;
        public LoadHandler(CefWebBrowser cefWebBrowser)
        {
            _cefWebBrowser = cefWebBrowser;
        }
        /// <summary>
        /// 页面加载状态改变完成后，此判断是为了发现网页错误
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="frame"></param>
        /// <param name="httpStatusCode"></param>
        protected override void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
            // Status 0 means no HTTP status was received; 400 and above covers client and server
            // errors. For example, 404 qualifies while 200 does not. An empty address or
            // about:blank is never replaced.
            if ((httpStatusCode == 0 || httpStatusCode >= 400) && _cefWebBrowser.Address != "about:blank" && !(string.IsNullOrEmpty(_cefWebBrowser.Address)))
            {
                if (frame.IsMain)
                {
                    Action<string> showErrorPage = s =>
                    {
                        // The error page is used when the frame has no text, or when
                        // IgnoreServerErrorPage is set and the text lacks the fixed token.
                        // Otherwise the server's own page stays.
                        if (string.IsNullOrEmpty(s) || (_cefWebBrowser.IgnoreServerErrorPage && !s.Contains("DCE680C685B56FEA9D74321145843D88")))
                        {
                            // A cef_errorpage.html file beside the calling assembly overrides the
                            // built-in template held in Resource.cef_errorpage.
                            string path = Assembly.GetCallingAssembly().Location;
                            string errorpath = Path.Combine(new FileInfo(path).DirectoryName, "cef_errorpage.html");
                            string errorhtml;
                            if (File.Exists(errorpath))
                            {
                                errorhtml = File.ReadAllText(errorpath, Encoding.UTF8);
                            }
                            else
                            {
                                errorhtml = Resource.cef_errorpage;
                            }
                            // Fills the template placeholders: the frame URL, HTML-encoded; the
                            // numeric code, for example "404"; and the status description looked
                            // up for that code.
                            errorhtml = errorhtml.Replace("{%Address%}", WebUtility.HtmlEncode(frame.Url));
                            errorhtml = errorhtml.Replace("{%HttpStatusCode%}", httpStatusCode.ToString());
                            errorhtml = errorhtml.Replace("{%Description%}", HttpStatusTexts.HttpStatusText.GetStatusText(httpStatusCode));
                            if (string.IsNullOrWhiteSpace(errorhtml))
                            {
                                errorhtml = "&nbsp";
                            }
                            // When the frame shows CEF's internal data URL, the page is loaded
                            // under the browser's Address so it is tied to the URL that was
                            // requested.
                            if (frame.Url == "data:text/html,chromewebdata")
                            {
                                frame.LoadString(errorhtml, _cefWebBrowser.Address);
                            }
                            else
                            {
                                frame.LoadString(errorhtml, frame.Url);
                            }
                        }
                    };
                    var textVisitor = new CefStringCapture.StringCaptureVisitor(showErrorPage);
                    frame.GetText(textVisitor);
                }
            }

            // This runs for every frame and status, including successes. It fires before the text
            // callback has necessarily replaced the page.
            if (null != LoadEnded)
            {
                LoadEnded(this, new LoadEndEventArgs(httpStatusCode));
            }

            base.OnLoadEnd(browser, frame, httpStatusCode);
        }

        /// <summary>
        /// Event handler that will get called when the browser begins loading a frame
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="frame"></param>
        protected override void OnLoadStart(CefBrowser browser, CefFrame frame)
        {
            base.OnLoadStart(browser, frame);
        }

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        public event EventHandler<LoadEndEventArgs> LoadEnded;

        /// <summary>
        /// 页面加载状态改变事件
        /// </summary>
        public event EventHandler<CefLoadingStateChangeEventArgs> LoadingStateChange;

        protected override void OnLoadingStateChange(CefBrowser browser, bool isLoading, bool canGoBack, bool canGoForward)
        {
            if (null != LoadingStateChange)
            {
                // The sender is this handler; the browser travels in the event args.
                LoadingStateChange(this, new CefLoadingStateChangeEventArgs(browser, isLoading, canGoBack, canGoForward));

            }
            base.OnLoadingStateChange(browser, isLoading, canGoBack, canGoForward);
        }
    }
}
