/*
 * Values of DownloadItem.Action; None, as the first member, is its default.
 */
namespace Embedded.WebBrowser
{
    public enum DownloadAction
    {
        None,
        Cancel,
        Pause,
        Resume
    }
}
