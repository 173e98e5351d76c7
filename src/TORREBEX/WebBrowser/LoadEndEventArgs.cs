using System;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	/// A IWebBrowser Load End event
	/// </summary>
	public class LoadEndEventArgs : EventArgs
	{
		/// <summary>
		/// Status 0 means no HTTP response was received, such as a network failure.
		/// </summary>
		public LoadEndEventArgs( int httpStatusCode )
		{
			this.HttpStatusCode = httpStatusCode;
		}

		public int HttpStatusCode
		{
			get;
			private set;
		}
	}
}
