/*
 * Values for WebBrowserManager.PrintPreviewMode, which defaults to Common.
 */
namespace Embedded.WebBrowser
{
    public enum PrintPreviewMode
    {
        Common,
        RichEdit
    }
}
