// Stand-in for CefGlue: the enums, values and callbacks that the handlers exchange with CEF.
// Enum values are CEF's own.
namespace Xilium.CefGlue
{
    using System;
    using System.Collections.Specialized;

    public enum CefKeyEventType { RawKeyDown, KeyDown, KeyUp, Char }

    [Flags]
    public enum CefEventFlags : uint
    {
        None = 0, CapsLockOn = 1 << 0, ShiftDown = 1 << 1, ControlDown = 1 << 2, AltDown = 1 << 3,
        NumLockOn = 1 << 8, IsKeyPad = 1 << 9, IsLeft = 1 << 10, IsRight = 1 << 11
    }

    [Flags]
    public enum CefFileDialogMode
    {
        Open = 0, OpenMultiple = 1, OpenFolder = 2, Save = 3,
        OverwritePromptFlag = 0x01000000, HideReadOnlyFlag = 0x02000000
    }

    public enum CefJSDialogType { Alert, Confirm, Prompt }

    public enum CefReturnValue { Cancel, Continue, ContinueAsync }

    public enum CefErrorCode { CertCommonNameInvalid = -200, CertAuthorityInvalid = -202, CertInvalid = -207 }

    [Flags]
    public enum CefDragOperationsMask : uint { None = 0 }

    public struct CefSize
    {
        public int Width, Height;
    }

    public struct CefRectangle
    {
        public int X, Y, Width, Height;

        public CefRectangle(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }

    public sealed class CefMainArgs
    {
        /// <summary>
        /// The arguments are dropped in this stub, while CefGlue's CefMainArgs keeps them for CEF
        /// to read.
        /// </summary>
        public CefMainArgs(string[] args) { }
    }

    public sealed class CefSettings { }

    public sealed class CefBrowserSettings { }

    public sealed class CefWindowInfo
    {
        internal IntPtr ParentHandle;

        public static CefWindowInfo Create() { return new CefWindowInfo(); }

        /// <summary>
        /// Only the parent handle is kept and the rectangle is ignored, unlike CefGlue, which also
        /// takes the window's bounds from it.
        /// </summary>
        public void SetAsChild(IntPtr parentHandle, CefRectangle rect) { ParentHandle = parentHandle; }
    }

    public sealed class CefCommandLine
    {
        private string program;
        private string arguments = string.Empty;

        internal CefCommandLine(string program, string firstSwitch)
        {
            this.program = program;
            arguments = " --" + firstSwitch;
        }

        public void SetProgram(string program) { this.program = program; }

        public void AppendSwitch(string name) { arguments += " --" + name; }

        public override string ToString() { return program + arguments; }
    }

    public sealed class CefKeyEvent
    {
        public CefKeyEventType EventType { get; set; }
        public int WindowsKeyCode { get; set; }
        public char Character { get; set; }
        public CefEventFlags Modifiers { get; set; }
        public bool FocusOnEditableField { get; set; }
    }

    public sealed class CefRequest
    {
        private NameValueCollection headers = new NameValueCollection();

        internal CefRequest(string url) { Url = url; }

        public string Url { get; private set; }

        /// <summary>A copy: changes count only once they are set back.</summary>
        public NameValueCollection GetHeaderMap() { return new NameValueCollection(headers); }

        public void SetHeaderMap(NameValueCollection headerMap) { headers = new NameValueCollection(headerMap); }
    }

    public sealed class CefResponse
    {
        public int Status { get; set; }
        public string StatusText { get; set; }
        public string MimeType { get; set; }
    }

    public sealed class CefCookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public bool HttpOnly { get; set; }
        public DateTime Creation { get; set; }
        public DateTime LastAccess { get; set; }
        public DateTime? Expires { get; set; }
    }

    public sealed class CefDownloadItem
    {
        public string Url { get; internal set; }
        public string FullPath { get; internal set; }
        public long ReceivedBytes { get; internal set; }
        public long TotalBytes { get; internal set; }
        public bool IsComplete { get; internal set; }

        /// <summary>-1 while the size is unknown.</summary>
        public int PercentComplete { get { return TotalBytes > 0 ? (int)(ReceivedBytes * 100 / TotalBytes) : -1; } }
    }

    public sealed class CefMenuModel
    {
        internal readonly System.Collections.Generic.List<string> Items = new System.Collections.Generic.List<string>();

        public void Clear() { Items.Clear(); }
    }

    public sealed class CefContextMenuParams { }

    public sealed class CefSslInfo { }

    public sealed class CefDragData { }

    public sealed class CefDraggableRegion { }

    public sealed class CefPrintSettings { }

    public sealed class CefPrintDialogCallback { }

    public sealed class CefPrintJobCallback { }

    public sealed class CefDomDocument
    {
        public CefDomNode Body { get; internal set; }
    }

    public sealed class CefDomNode
    {
        public string InnerText { get; internal set; }
    }

    public sealed class CefCallback
    {
        internal bool Continued;

        public void Continue() { Continued = true; }

        public void Cancel() { Continued = false; }
    }

    public sealed class CefRequestCallback
    {
        internal bool Allowed;

        public void Continue(bool allow) { Allowed = allow; }

        public void Cancel() { Allowed = false; }
    }

    /// <summary>The stand-in runs no script, so the answer has nowhere to go.</summary>
    public sealed class CefJSDialogCallback
    {
        public void Continue(bool success, string userInput) { }
    }

    public sealed class CefFileDialogCallback
    {
        internal string[] FilePaths;

        public void Continue(int selectedAcceptFilter, string[] filePaths) { FilePaths = filePaths; }

        public void Cancel() { FilePaths = null; }
    }

    public sealed class CefBeforeDownloadCallback
    {
        internal bool Continued;
        internal string DownloadPath;
        internal bool ShowDialog;

        public void Continue(string downloadPath, bool showDialog)
        {
            Continued = true;
            DownloadPath = downloadPath;
            ShowDialog = showDialog;
        }
    }

    public sealed class CefDownloadItemCallback
    {
        internal bool Canceled;
        internal bool Paused;

        public void Cancel() { Canceled = true; }

        public void Pause() { Paused = true; }

        public void Resume() { Paused = false; }
    }
}
