/*
 * Render-process handler whose only override passes WebKit initialization straight to the base
 * class and adds no behaviour of its own.
 */
using Xilium.CefGlue;


namespace RenderProcess
{
    sealed class RenderProcessHandler : CefRenderProcessHandler
	{
        /// <summary>
        /// See https://bitbucket.org/chromiumembedded/cef/src/3205/include/cef_render_process_handler.h
        /// </summary>
        protected override void OnWebKitInitialized()
        {
            base.OnWebKitInitialized();
            
        }
	}
}
