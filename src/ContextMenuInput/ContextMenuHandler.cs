/*
 * Empties every context menu model before it is shown, leaving no items.
 */
using Xilium.CefGlue;

namespace ContextMenuInput
{
	sealed class ContextMenuHandler : CefContextMenuHandler
	{
		protected override void OnBeforeContextMenu(CefBrowser browser, CefFrame frame, CefContextMenuParams parameters, CefMenuModel model)
		{
			model.Clear();
		}
	}
}
