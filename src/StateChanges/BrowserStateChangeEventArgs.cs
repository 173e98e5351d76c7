/*
 * Loading-state event arguments that also carry the CefBrowser the change came from, set once in
 * the constructor and read back through GetBrowser.
 */
using Xilium.CefGlue;

namespace StateChanges
{
	//扩展
	internal class BrowserStateChangeEventArgs : TORREBEX.WebBrowser.LoadingStateChangeEventArgs
	{
		private CefBrowser browser;

		public BrowserStateChangeEventArgs( CefBrowser browser, bool isLoading, bool canGoBack, bool canGoForward )
			: base( isLoading, canGoBack, canGoForward )
		{
			this.SetBrowser( browser );
		}


		public CefBrowser GetBrowser()
		{
			return this.browser;
		}

		private void SetBrowser( CefBrowser browser )
		{
			this.browser = browser;
		}
	}
}
