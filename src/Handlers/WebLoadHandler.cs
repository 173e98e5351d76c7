/*
 * Receives CEF load callbacks for a CefWebBrowser, swaps a failed main-frame load for an HTML
 * error page, and republishes load-end and loading-state changes as .NET events. Handlers join and
 * leave the delegate fields through compare-and-swap loops. On a failure the frame text is fetched
 * through a visitor, and that visitor's callback decides whether to load the filled-in template.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using CefStringCapture;
using TORREBEX.WebBrowser;
using HttpStatusTexts;
using StateChanges;
using Xilium.CefGlue;

namespace Handlers
{
	/// <summary>
	///     Load hanlder on browser event
	/// </summary>
	internal class WebLoadHandler : CefLoadHandler
	{
		#region CTor

		/// <summary>
		/// Its Address and IgnoreServerErrorPage settings steer the error-page decision in
		/// OnLoadEnd.
		/// </summary>
		private CefWebBrowser owner;

		public WebLoadHandler( CefWebBrowser owner )
		{
			this.owner = owner;
		}

		#endregion

		#region Load Progress Event

		private EventHandler<LoadEndEventArgs> loadEnd;

		public void AddLoadEndHandler( EventHandler<LoadEndEventArgs> handler )
		{
			EventHandler<LoadEndEventArgs> current = this.loadEnd;
			EventHandler<LoadEndEventArgs> original;
			// Retries until no other thread has swapped the field between the read and the
			// exchange, so no concurrent subscription is lost.
			do
			{
				original = current;
				var combined = (EventHandler<LoadEndEventArgs>)Delegate.Combine( original, handler );
				current = Interlocked.CompareExchange( ref this.loadEnd, combined, original );
			}
			while( current != original );
		}

		public void RemoveLoadEndHandler( EventHandler<LoadEndEventArgs> handler )
		{
			EventHandler<LoadEndEventArgs> current = this.loadEnd;
			EventHandler<LoadEndEventArgs> original;
			do
			{
				original = current;
				// Delegate.Remove leaves the list unchanged when the handler is absent, and yields
				// null when the last handler is removed.
				var remaining = (EventHandler<LoadEndEventArgs>)Delegate.Remove( original, handler );
				current = Interlocked.CompareExchange( ref this.loadEnd, remaining, original );
			}
			while( current != original );
		}

		#endregion

		#region LoadingStateChange Complete Event

		private EventHandler<BrowserStateChangeEventArgs> loadingStateChange;

		public void AddLoadingStateChangedHandler( EventHandler<BrowserStateChangeEventArgs> handler )
		{
			EventHandler<BrowserStateChangeEventArgs> current = this.loadingStateChange;
			EventHandler<BrowserStateChangeEventArgs> original;
			do
			{
				original = current;
				var combined = (EventHandler<BrowserStateChangeEventArgs>)Delegate.Combine( original, handler );
				current = Interlocked.CompareExchange( ref this.loadingStateChange, combined, original );
			}
			while( current != original );
		}

		public void RemoveLoadingStateChangedHandler( EventHandler<BrowserStateChangeEventArgs> handler )
		{
			EventHandler<BrowserStateChangeEventArgs> current = this.loadingStateChange;
			EventHandler<BrowserStateChangeEventArgs> original;
			do
			{
				original = current;
				var remaining = (EventHandler<BrowserStateChangeEventArgs>)Delegate.Remove( original, handler );
				current = Interlocked.CompareExchange( ref this.loadingStateChange, remaining, original );
			}
			while( current != original );
		}

		#endregion

		#region OnLoadEnd

		/// <summary>
		/// The error-page check runs only for the main frame, only for status 0 or at least 400,
		/// and only when the owner's Address is neither empty nor about:blank. For example, a 404
		/// on a real page qualifies, but a sub-frame failure does not; the load-end event fires
		/// afterwards either way.
		/// </summary>
		protected override void OnLoadEnd( CefBrowser browser, CefFrame frame, int httpStatusCode )
		{
			//Load error page?
			if( (httpStatusCode == 0 || httpStatusCode >= 400) &&
			    !( this.owner.Address == "about:blank" || String.IsNullOrEmpty( this.owner.Address ) ) &&
			    frame.IsMain )
			{
				var visitor = new StringCaptureVisitor( ( s ) =>
				{
					//Help me to detect wehter is error page

					//Server返回的页面级错误（500，502等类似问题不支持）
					//由于该种类型的错误在Cef中并不会触发OnLoadEnt以及OnloadError事件
					//并且目前的代理框架忽略了服务器返回的错误信息，所以需要通过脚本来获取
					//因为有部分网站会自己捕获404，并更改页面的TITLE信息，为了防止误判
					//现定如下规则：

					//1. 当配置禁用IgnoreServerErrorPage时，不进行自动检测

					if( string.IsNullOrEmpty( s ) || ( owner.IgnoreServerErrorPage && !s.Contains( "<!-- FOR_SERVER_ERROR_PAGE -->" ) ) )
					{
						// Reached when the captured text is empty, or when IgnoreServerErrorPage
						// is set and the text lacks the FOR_SERVER_ERROR_PAGE marker; a page that
						// carries the marker is then left in place.
						string errordoc;
						Assembly assembly = Assembly.GetCallingAssembly();
						// A cef_errorpage.html beside the assembly returned by GetCallingAssembly
						// takes precedence, and the embedded resource copy is the template
						// otherwise.
						var htmlfile = Path.Combine( new FileInfo( assembly.Location ).DirectoryName, "cef_errorpage.html" );
						if( File.Exists( htmlfile ) )
						{
							errordoc = File.ReadAllText( htmlfile, Encoding.UTF8 );
						}
						else
						{
							errordoc = TORREBEX.WebBrowser.Properties.Resource.cef_errorpage;
						}

						// Only the URL is HTML-encoded; the status code and status text are
						// inserted as they are, for example "404".
						errordoc = errordoc.Replace( "<!-- URL -->", WebUtility.HtmlEncode( frame.Url ) );
						errordoc = errordoc.Replace( "<!-- CODE -->", httpStatusCode.ToString() );
						errordoc = errordoc.Replace( "<!-- MSG -->", HttpStatusText.GetStatusText(httpStatusCode) );
						if(string.IsNullOrWhiteSpace(errordoc))
						{
							errordoc = "<html><title>Error</title></html>";
						}

						// For the bare empty data URL, the owner's Address is given as the error
						// page's URL in place of that data URL.
						if(frame.Url == "data:text/html;charset=utf-8,")
						{
						    frame.LoadString(errordoc, owner.Address);
					    }
						else
						{
						    frame.LoadString(errordoc, frame.Url);
						}
					}
				} );

				frame.GetText( visitor );
			}

			// Copied to a local so that a handler removed on another thread between the null check
			// and the call cannot leave null to invoke.
			var loadEndHandler = this.loadEnd;
			if( null != loadEndHandler )
			{
				loadEndHandler( this, new LoadEndEventArgs( httpStatusCode ) );
			}

			base.OnLoadEnd( browser, frame, httpStatusCode );
		}

		#endregion

		protected override void OnLoadingStateChange( CefBrowser browser, bool isLoading, bool canGoBack, bool canGoForward )
		{
			var loadingStateChangeHandler = this.loadingStateChange;
			if( null != loadingStateChangeHandler )
			{
				loadingStateChangeHandler( this, new BrowserStateChangeEventArgs( browser, isLoading, canGoBack, canGoForward ) );
			}

			base.OnLoadingStateChange( browser, isLoading, canGoBack, canGoForward );
		}

		protected override void OnLoadStart( CefBrowser browser, CefFrame frame )
		{
			base.OnLoadStart( browser, frame );
		}
	}
}
