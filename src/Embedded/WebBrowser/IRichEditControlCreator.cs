/*
 * Implemented by the host and set as WebBrowserManager.RichEditControlCreator.
 */
namespace Embedded.WebBrowser
{
    using DevExpress.XtraRichEdit;

    public interface IRichEditControlCreator
    {
        RichEditControl CreateRichEditControl();
    }
}
