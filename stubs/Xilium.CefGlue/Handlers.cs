// Stand-in for CefGlue (the C# binding of CEF): the handler base classes that the library derives
// from. Each method returns what CEF does when the handler is not overridden.
namespace Xilium.CefGlue
{
    using System;

    public abstract class CefApp
    {
        protected internal virtual CefBrowserProcessHandler GetBrowserProcessHandler() { return null; }

        protected internal virtual CefRenderProcessHandler GetRenderProcessHandler() { return null; }
    }

    public abstract class CefBrowserProcessHandler
    {
        protected internal virtual CefPrintHandler GetPrintHandler() { return null; }

        protected internal virtual void OnBeforeChildProcessLaunch(CefCommandLine commandLine) { }
    }

    public abstract class CefRenderProcessHandler
    {
        protected internal virtual void OnWebKitInitialized() { }
    }

    public abstract class CefPrintHandler
    {
        protected internal abstract bool OnPrintDialog(bool hasSelection, CefPrintDialogCallback callback);

        protected internal abstract bool OnPrintJob(string documentName, string pdfFilePath, CefPrintJobCallback callback);

        protected internal abstract void OnPrintReset();

        protected internal abstract CefSize GetPdfPaperSize(int deviceUnitsPerInch);

        protected internal abstract void OnPrintSettings(CefPrintSettings settings, bool getDefaults);
    }

    public abstract class CefClient
    {
        protected internal virtual CefLifeSpanHandler GetLifeSpanHandler() { return null; }

        protected internal virtual CefLoadHandler GetLoadHandler() { return null; }

        protected internal virtual CefKeyboardHandler GetKeyboardHandler() { return null; }

        protected internal virtual CefRequestHandler GetRequestHandler() { return null; }

        protected internal virtual CefJSDialogHandler GetJSDialogHandler() { return null; }

        protected internal virtual CefDialogHandler GetDialogHandler() { return null; }

        protected internal virtual CefDownloadHandler GetDownloadHandler() { return null; }

        protected internal virtual CefContextMenuHandler GetContextMenuHandler() { return null; }

        protected internal virtual CefDragHandler GetDragHandler() { return null; }
    }

    public abstract class CefLifeSpanHandler
    {
        protected internal virtual void OnAfterCreated(CefBrowser browser) { }
    }

    public abstract class CefLoadHandler
    {
        protected internal virtual void OnLoadingStateChange(CefBrowser browser, bool isLoading, bool canGoBack, bool canGoForward) { }

        protected internal virtual void OnLoadStart(CefBrowser browser, CefFrame frame) { }

        protected internal virtual void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode) { }
    }

    public abstract class CefKeyboardHandler
    {
        protected internal virtual bool OnPreKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr os_event, out bool isKeyboardShortcut)
        {
            isKeyboardShortcut = false;
            return false;
        }

        protected internal virtual bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent) { return false; }
    }

    public abstract class CefRequestHandler
    {
        protected internal virtual CefReturnValue OnBeforeResourceLoad(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback)
        {
            return CefReturnValue.Continue;
        }

        /// <summary>Returning false cancels the request.</summary>
        protected internal virtual bool OnCertificateError(CefBrowser browser, CefErrorCode certError, string requestUrl, CefSslInfo sslInfo, CefRequestCallback callback)
        {
            return false;
        }
    }

    public abstract class CefJSDialogHandler
    {
        protected internal virtual bool OnJSDialog(CefBrowser browser, string originUrl, string acceptLang, CefJSDialogType dialogType, string message_text, string default_prompt_text, CefJSDialogCallback callback, out bool suppress_message)
        {
            suppress_message = false;
            return false;
        }

        protected internal virtual bool OnBeforeUnloadDialog(CefBrowser browser, string messageText, bool isReload, CefJSDialogCallback callback) { return false; }

        protected internal virtual void OnDialogClosed(CefBrowser browser) { }

        protected internal virtual void OnResetDialogState(CefBrowser browser) { }
    }

    public abstract class CefDialogHandler
    {
        protected internal virtual bool OnFileDialog(CefBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, string[] acceptFilters, int selectedAcceptFilter, CefFileDialogCallback callback)
        {
            return false;
        }
    }

    public abstract class CefDownloadHandler
    {
        /// <summary>A download whose callback is not continued here is dropped.</summary>
        protected internal virtual void OnBeforeDownload(CefBrowser browser, CefDownloadItem downloadItem, string suggestedName, CefBeforeDownloadCallback callback) { }

        protected internal virtual void OnDownloadUpdated(CefBrowser browser, CefDownloadItem downloadItem, CefDownloadItemCallback callback) { }
    }

    public abstract class CefContextMenuHandler
    {
        protected internal virtual void OnBeforeContextMenu(CefBrowser browser, CefFrame frame, CefContextMenuParams parameters, CefMenuModel model) { }
    }

    public abstract class CefDragHandler
    {
        protected internal virtual bool OnDragEnter(CefBrowser browser, CefDragData dragData, CefDragOperationsMask mask) { return false; }

        protected internal virtual void OnDraggableRegionsChanged(CefBrowser browser, CefDraggableRegion[] regions) { }
    }

    public abstract class CefSchemeHandlerFactory
    {
        protected internal abstract CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request);
    }

    public abstract class CefResourceHandler
    {
        /// <summary>Returns true to handle the request, then calls the callback when the headers are ready.</summary>
        protected internal abstract bool ProcessRequest(CefRequest request, CefCallback callback);

        protected internal abstract void GetResponseHeaders(CefResponse response, out long responseLength, out string redirectUrl);

        protected internal abstract bool ReadResponse(System.IO.Stream response, int bytesToRead, out int bytesRead, CefCallback callback);
    }

    public abstract class CefCookieVisitor
    {
        protected internal abstract bool Visit(CefCookie cookie, int count, int total, out bool delete);
    }

    public abstract class CefStringVisitor
    {
        protected internal abstract void Visit(string value);
    }

    public abstract class CefDomVisitor
    {
        protected internal abstract void Visit(CefDomDocument document);
    }

    public abstract class CefTask
    {
        protected internal abstract void Execute();
    }
}
