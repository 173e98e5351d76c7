/*
 * An immutable snapshot of a loading-state change: whether a load is in progress and whether back
 * and forward navigation are possible, all fixed by the constructor.
 */
using System;

namespace TORREBEX.WebBrowser
{

	/// <summary>
	/// A IWebBrowser Loading State Changed event
	/// </summary>
	public class LoadingStateChangeEventArgs : EventArgs
	{
		public LoadingStateChangeEventArgs( bool isLoading, bool canGoBack, bool canGoForward )
		{
			this.IsLoading = isLoading;
			this.CanGoBack = canGoBack;
			this.CanGoForward = canGoForward;
		}

		public bool IsLoading
		{
			get;
			private set;
		}

		public bool CanGoBack
		{
			get;
			private set;
		}

		public bool CanGoForward
		{
			get;
			private set;
		}
	}
}
