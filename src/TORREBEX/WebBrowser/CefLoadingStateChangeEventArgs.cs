using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
    /// <summary>
    /// LoadingStateChanged event arguments
    /// </summary>
    internal class CefLoadingStateChangeEventArgs : LoadingStateChangeEventArgs
    {
        /// <summary>
        /// Carries the browser along with the loading flags, so handlers can tell which browser
        /// changed.
        /// </summary>
        private CefBrowser _browser;

        /// <summary>
        /// The Browser that the event occurred on
        /// </summary>
        public CefBrowser Browser
        {
            get { return _browser; }
            private set { _browser = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingStateChangeEventArgs" /> class.
        /// </summary>
        public CefLoadingStateChangeEventArgs(CefBrowser browser, bool isLoading, bool canGoBack, bool canGoForward)
            : base(isLoading, canGoBack, canGoForward)
        {
            Browser = browser;
        }
    }
}
