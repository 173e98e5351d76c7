/*
 * Hosts a CEF browser window as a Windows Forms control. The constructor builds the handlers and a
 * WebClient that hands them to CEF; once the control's handle exists, OnHandleCreated asks CEF for
 * a child browser, and WebLifeSpanHandler passes the created browser back through
 * OnBrowserCreated. Load and key callbacks are re-raised as this control's events with the control
 * as sender, while certificate and download subscriptions go straight to their handlers. Until
 * OnBrowserCreated runs, browser and browserWindowHandle are unset, so resizing does nothing and
 * Address falls back to StartUrl.
 */
using System;
using System.Windows.Forms;
using BrowserKeyInput;
using DownloadManagement;
using Embedded.WebBrowser;
using Handlers;
using Native;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	///     The CEF browser as a control: its window is created inside this one.
	/// </summary>
	public class CefWebBrowser : Control, IWebBrowser
	{
		private readonly WebLoadHandler loadHandler;
		private readonly BrowserKeyboardHandler keyboardHandler;
		private readonly RequestHandler requestHandler;
		private readonly JSDialogHandler jsDialogHandler;
		private readonly DownloadHandler downloadHandler;
		private readonly WebClient client;

		private CefBrowser browser;
		private IntPtr browserWindowHandle;

		public CefWebBrowser()
		{
			this.loadHandler = new WebLoadHandler( this );
			this.loadHandler.AddLoadEndHandler( ( sender, e ) => this.LoadEnd?.Invoke( this, e ) );
			this.loadHandler.AddLoadingStateChangedHandler( ( sender, e ) => this.LoadingStateChanged?.Invoke( this, e ) );

			this.keyboardHandler = new BrowserKeyboardHandler();
			// Key events from the browser window come out as this control's own KeyDown, KeyUp and
			// KeyPress, which IWebBrowser exposes.
			this.keyboardHandler.AddKeyDownHandler( ( sender, e ) => this.OnKeyDown( e ) );
			this.keyboardHandler.AddKeyUpHandler( ( sender, e ) => this.OnKeyUp( e ) );
			this.keyboardHandler.AddKeyPressHandler( ( sender, e ) => this.OnKeyPress( e ) );

			this.requestHandler = new RequestHandler();
			this.jsDialogHandler = new JSDialogHandler();
			this.downloadHandler = new DownloadHandler();
			this.client = new WebClient( new WebLifeSpanHandler( this ), this.loadHandler, this.keyboardHandler,
				this.requestHandler, this.jsDialogHandler, this.downloadHandler );
		}

		public string StartUrl { get; set; }

		/// <summary>
		/// The main frame's URL; the start URL until the browser exists.
		/// </summary>
		public string Address
		{
			get
			{
				return null == this.browser ? this.StartUrl : this.browser.GetMainFrame().Url;
			}
		}

		public bool IgnoreServerErrorPage { get; set; }

		public JSDialogHandler JSDialogHandler
		{
			get
			{
				return this.jsDialogHandler;
			}
		}

		public event EventHandler<LoadEndEventArgs> LoadEnd;

		public event EventHandler<LoadingStateChangeEventArgs> LoadingStateChanged;

		public event EventHandler<CertificateErrorEventArgs> CertificateError
		{
			add { this.requestHandler.AddCertificateErrorHandler( value ); }
			remove { this.requestHandler.RemoveCertificateErrorHandler( value ); }
		}

		public event EventHandler<DownloadEventArgs> DownloadUpdated
		{
			add { this.downloadHandler.DownloadUpdated += value; }
			remove { this.downloadHandler.DownloadUpdated -= value; }
		}

		public event EventHandler<DownloadEventArgs> DownloadCompleted
		{
			add { this.downloadHandler.DownloadCompleted += value; }
			remove { this.downloadHandler.DownloadCompleted -= value; }
		}

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );
			var windowInfo = CefWindowInfo.Create();
			// The child starts at the control's current size. StartUrl must be set before the
			// handle is created, as it is read only here.
			windowInfo.SetAsChild( this.Handle, new CefRectangle( 0, 0, this.Width, this.Height ) );
			CefBrowserHost.CreateBrowser( windowInfo, this.client, new CefBrowserSettings(), this.StartUrl );
		}

		internal void OnBrowserCreated( CefBrowser browser )
		{
			this.browser = browser;
			this.browserWindowHandle = browser.GetHost().GetWindowHandle();
			// The control may have been resized while the browser was being created, so the window
			// is fitted at once.
			this.ResizeBrowserWindow();
		}

		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged( e );
			this.ResizeBrowserWindow();
		}

		private void ResizeBrowserWindow()
		{
			if( IntPtr.Zero != this.browserWindowHandle )
			{
				// NoZOrder keeps the stacking order, so only position and size change.
				Input.SetWindowPos( this.browserWindowHandle, IntPtr.Zero, 0, 0, this.Width, this.Height, (uint)SetWindowPosFlags.NoZOrder );
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && null != this.browser )
			{
				// Force-closes the browser, then clears both fields so later resizes do nothing
				// and Address falls back to StartUrl.
				this.browser.GetHost().CloseBrowser( true );
				this.browser = null;
				this.browserWindowHandle = IntPtr.Zero;
			}
			base.Dispose( disposing );
		}
	}
}
