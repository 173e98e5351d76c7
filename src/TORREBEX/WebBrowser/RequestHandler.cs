/*
 * Intercepts CEF requests. Every resource request gets an Accept-Language header built from
 * WebBrowserManager.Locale. Certificate errors are offered to subscribers of a delegate managed by
 * compare-and-swap loops; if Continue is true after all subscribers have run, the request
 * proceeds, and otherwise the base handling decides.
 */
using System;
using System.Threading;
using Embedded.WebBrowser;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	//请求拦截入口类
	public class RequestHandler : CefRequestHandler
	{
		private EventHandler<CertificateErrorEventArgs> onCertificateError;

		internal void AddCertificateErrorHandler( EventHandler<CertificateErrorEventArgs> value )
		{
			EventHandler<CertificateErrorEventArgs> current = onCertificateError;
			EventHandler<CertificateErrorEventArgs> original;
			do
			{
				original = current;
				var newValue = System.Delegate.Combine( original, value ) as EventHandler<CertificateErrorEventArgs>;
				current = Interlocked.CompareExchange( ref onCertificateError, newValue, original );
			}
			while( current != original );
		}

		internal void RemoveCertificateErrorHandler( EventHandler<CertificateErrorEventArgs> value )
		{
			EventHandler<CertificateErrorEventArgs> current = onCertificateError;
			EventHandler<CertificateErrorEventArgs> original;
			do
			{
				original = current;
				var newValue = System.Delegate.Remove( original, value ) as EventHandler<CertificateErrorEventArgs>;
				current = Interlocked.CompareExchange( ref onCertificateError, newValue, original );
			}
			while( current != original );
		}

		protected override CefReturnValue OnBeforeResourceLoad( CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback )
		{
			//注入浏览器语言环境
			var requestHeaderDictionary = request.GetHeaderMap(); //Taken by reference
			var locales = WebBrowserManager.Locale.Split( new char[] { '-' } );
			// A two-part locale such as "zh-CN" yields "zh-CN,zh;q=0.8"; any other form, such as
			// "fr", yields "fr,en;q=0.8".
			if( locales.Length == 2 )
			{
				requestHeaderDictionary.Add( "Accept-Language", String.Format( "{0}-{1},{0};q=0.8", locales[ 0 ], locales[ 1 ] ) );
			}
			else
			{
				requestHeaderDictionary.Add( "Accept-Language", String.Format( "{0},en;q=0.8", WebBrowserManager.Locale ) );
			}

			// Writes the edited map back so that the added header is part of the outgoing request.
			request.SetHeaderMap( requestHeaderDictionary );

			return base.OnBeforeResourceLoad( browser, frame, request, callback );
		}

		//处理Https证书认证问题
		protected override bool OnCertificateError( CefBrowser browser, CefErrorCode certError, string requestUrl,
			Xilium.CefGlue.CefSslInfo sslInfo, CefRequestCallback callback )
		{
			//Cef在遇到证书错误的时候，会自动触发该函数，对于不信任的证书，添加此函数是为了放行部分必要的网站
			//对于外部可以通过订阅OnCertificateError事件的方式，将任意站点作为白名单加入

			if( null != this.onCertificateError )
			{
				var errorEvent = new CertificateErrorEventArgs( certError, requestUrl, sslInfo );
				// All handlers share one args object, so the Continue value left after the last
				// handler runs decides the outcome.
				this.onCertificateError( this, errorEvent );

				//允许错误的情况下，使用callback.Continue(true)
				//禁止继续的情况下，使用callback.Continue(false)或者callback.Cancel();
				//具体参见： https://bitbucket.org/chromiumembedded/cef/wiki/GeneralUsage#markdown-header-error_handling
				if( errorEvent.Continue )
				{
					// Returning true after Continue(true) tells CEF that this handler has dealt
					// with the error.
					callback.Continue( true );
					return true;
				}
			}

			return base.OnCertificateError( browser, certError, requestUrl, sslInfo, callback );
		}
	}
}
