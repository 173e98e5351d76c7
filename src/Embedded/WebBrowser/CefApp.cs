/*
 * Gives CEF one render-process handler and one browser-process handler. Both are created in the
 * constructor and returned on every request. It also registers the scheme handler factory for the
 * resource scheme.
 */
namespace Embedded.WebBrowser
{
    using BrowserProcess;
    using RenderProcess;
    using Xilium.CefGlue;

    public class CefApp : Xilium.CefGlue.CefApp
    {
        private readonly CefRenderProcessHandler cefRenderProcessHandler;
        private readonly CefBrowserProcessHandler cefBrowserProcessHandler;

        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            return cefRenderProcessHandler;
        }

        protected override CefBrowserProcessHandler GetBrowserProcessHandler()
        {
            return cefBrowserProcessHandler;
        }

        public void RegisterSchemes()
        {
            // The factory is registered with a null domain name, and a new
            // ResourceSchemeHandlerFactory is created on each call.
            CefRuntime.RegisterSchemeHandlerFactory("resource", null, new ResourceScheme.ResourceSchemeHandlerFactory());
        }

        public CefApp()
        {
            this.cefRenderProcessHandler = new RenderProcessHandler();
            this.cefBrowserProcessHandler = new BrowserProcessHandler();
        }
    }

}
