/*
 * Declares what a hosted browser exposes: its start and current address, the JS dialog handler,
 * and load, certificate, download and key events. CefWebBrowser implements it, its key events
 * coming from Control.
 */
using System;
using System.Windows.Forms;
using Embedded.WebBrowser;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	/// The browser that CefWebBrowserEx hosts
	/// </summary>
	public interface IWebBrowser
	{
		string StartUrl { get; set; }

		string Address { get; }

		bool IgnoreServerErrorPage { get; set; }

		JSDialogHandler JSDialogHandler { get; }

		event EventHandler<LoadEndEventArgs> LoadEnd;

		event EventHandler<LoadingStateChangeEventArgs> LoadingStateChanged;

		event EventHandler<CertificateErrorEventArgs> CertificateError;

		event EventHandler<DownloadEventArgs> DownloadUpdated;

		event EventHandler<DownloadEventArgs> DownloadCompleted;

		event KeyEventHandler KeyDown;

		event KeyPressEventHandler KeyPress;

		event KeyEventHandler KeyUp;
	}
}
