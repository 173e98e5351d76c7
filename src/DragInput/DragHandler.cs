using Xilium.CefGlue;

namespace DragInput
{
    /// <summary>
    /// Lets every drag proceed or be cancelled in one place and ignores draggable region changes.
    /// </summary>
    sealed class DragHandler : CefDragHandler
    {
        /// <summary>
        /// Called when the browser window initiates a drag event.
        /// </summary>
        /// <param name="browser">the browser instance</param>
        /// <param name="dragData">
        /// contains the drag event data.
        /// </param>
        /// <param name="mask">
        /// represents the type of drag operation.
        /// </param>
        /// <returns>
        /// <para>
        /// Return false to
        /// cancel the drag event. 
        /// </para>
        /// </returns>
        protected override bool OnDragEnter(Xilium.CefGlue.CefBrowser browser,
            Xilium.CefGlue.CefDragData dragData,
            Xilium.CefGlue.CefDragOperationsMask mask)
        {
            // In CEF, true cancels the drag, so every drag entering the browser is refused.
            return true;
        }

        /// <summary>
        /// Callback for when drags have to be captured.
        /// </summary>
        /// <param name="browser">the browser</param>
        /// <param name="regions">the regions to make draggable</param>
        protected override void OnDraggableRegionsChanged(
            Xilium.CefGlue.CefBrowser browser,
            Xilium.CefGlue.CefDraggableRegion[] regions)
        {
        }
    }
}
