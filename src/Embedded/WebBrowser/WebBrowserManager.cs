namespace Embedded.WebBrowser
{
    using System.Collections.Generic;
    using CefCookies;
    using Xilium.CefGlue;

    public static class WebBrowserManager
    {
        /// <summary>
        /// How long GetCookies waits for the visit, in ms: CEF never calls a visitor when there is
        /// no cookie.
        /// </summary>
        private const int CookieWaitLimit = 1000;

        /// <summary>
        /// When false, backspace outside an editable field does not go back.
        /// </summary>
        public static bool BackspaceNavigation { get; set; }

        /// <summary>
        /// The program that CEF starts for its child processes; CEF's own choice when empty.
        /// </summary>
        public static string HostApplicationPath { get; set; }

        /// <summary>
        /// Sent as Accept-Language with each request.
        /// </summary>
        public static string Locale { get; set; } = "en-US";

        public static PrintPreviewMode PrintPreviewMode { get; set; } = PrintPreviewMode.Common;

        /// <summary>
        /// Creates the RichEditControl of the RichEdit print preview; a plain one when null.
        /// </summary>
        public static IRichEditControlCreator RichEditControlCreator { get; set; }

        public static List<Cookie> GetCookies()
        {
            var visitor = new CookieVisitor();
            CefCookieManager.GetGlobal().VisitAllCookies(visitor);
            for (int waited = 0; !visitor.IsVisitComplete() && waited < CookieWaitLimit; waited += 20)
            {
                visitor.Delay(20);
            }
            return visitor.GetCookies();
        }
    }
}
