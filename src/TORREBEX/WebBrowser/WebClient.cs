/*
 * Acts as the CefClient that CEF asks for the handlers of one browser. The six handlers passed in
 * belong to the CefWebBrowser and are returned as they are, so callbacks on them reach that
 * control; the file dialog, context menu and drag handlers are created here, one set per client.
 * Each Get method returns the same instance on every call.
 */
using BrowserKeyInput;
using ContextMenuInput;
using DownloadManagement;
using DragInput;
using Embedded.WebBrowser;
using FileDialogs;
using Handlers;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	/// Hands CEF the handlers of one CefWebBrowser.
	/// </summary>
	internal class WebClient : CefClient
	{
		private readonly WebLifeSpanHandler lifeSpanHandler;
		private readonly WebLoadHandler loadHandler;
		private readonly BrowserKeyboardHandler keyboardHandler;
		private readonly RequestHandler requestHandler;
		private readonly JSDialogHandler jsDialogHandler;
		private readonly DownloadHandler downloadHandler;
		private readonly FileDialogHandler dialogHandler = new FileDialogHandler();
		private readonly ContextMenuHandler contextMenuHandler = new ContextMenuHandler();
		private readonly DragHandler dragHandler = new DragHandler();

		public WebClient( WebLifeSpanHandler lifeSpanHandler, WebLoadHandler loadHandler, BrowserKeyboardHandler keyboardHandler,
			RequestHandler requestHandler, JSDialogHandler jsDialogHandler, DownloadHandler downloadHandler )
		{
			this.lifeSpanHandler = lifeSpanHandler;
			this.loadHandler = loadHandler;
			this.keyboardHandler = keyboardHandler;
			this.requestHandler = requestHandler;
			this.jsDialogHandler = jsDialogHandler;
			this.downloadHandler = downloadHandler;
		}

		/// <summary>
		/// CEF delivers OnAfterCreated through this handler, which is how the control learns its
		/// browser; without it, OnBrowserCreated never runs.
		/// </summary>
		protected override CefLifeSpanHandler GetLifeSpanHandler()
		{
			return this.lifeSpanHandler;
		}

		protected override CefLoadHandler GetLoadHandler()
		{
			return this.loadHandler;
		}

		protected override CefKeyboardHandler GetKeyboardHandler()
		{
			return this.keyboardHandler;
		}

		protected override CefRequestHandler GetRequestHandler()
		{
			return this.requestHandler;
		}

		/// <summary>
		/// The same instance CefWebBrowser exposes as JSDialogHandler, so changes made there apply
		/// to dialogs here.
		/// </summary>
		protected override CefJSDialogHandler GetJSDialogHandler()
		{
			return this.jsDialogHandler;
		}

		protected override CefDialogHandler GetDialogHandler()
		{
			return this.dialogHandler;
		}

		protected override CefDownloadHandler GetDownloadHandler()
		{
			return this.downloadHandler;
		}

		protected override CefContextMenuHandler GetContextMenuHandler()
		{
			return this.contextMenuHandler;
		}

		protected override CefDragHandler GetDragHandler()
		{
			return this.dragHandler;
		}
	}
}
