/*
 * Certificate-error details passed to subscribers. The error code, URL and SSL info are read-only,
 * and a handler sets Continue to true to let the request proceed.
 */
using System;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	public class CertificateErrorEventArgs : EventArgs
	{
		public CertificateErrorEventArgs( CefErrorCode errorCode, string requestUrl, CefSslInfo sslInfo )
		{
			this.ErrorCode = errorCode;
			this.RequestUrl = requestUrl;
			this.SslInfo = sslInfo;
		}

		public CefErrorCode ErrorCode { get; private set; }
		public string       RequestUrl { get; private set; }
		public CefSslInfo   SslInfo { get; private set; }

		public bool         Continue { get; set; }
	}
}
