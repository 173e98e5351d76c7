/*
 * Holds a string that CEF delivers to a CefStringVisitor: Visit stores the value, sets a received
 * flag and passes the value to the callback. WaitForVisit blocks the calling thread by checking
 * that flag every 20 ms until Visit has run.
 */
namespace CefStringCapture
{
    using System;
    using System.Threading;
    using Xilium.CefGlue;

    internal class StringCaptureVisitor : CefStringVisitor
    {
        private System.Action<String> callback;
        private String text;
        private Boolean received;

        public StringCaptureVisitor(System.Action<String> callback)
        {
            this.callback = callback;
        }

        public String GetText() => text;

        private void SetText(String value) => text = value;

        public Boolean IsReceived() => received;

        private void SetReceived(Boolean value) => received = value;

        protected override void Visit(String value)
        {
            SetText(value);
            SetReceived(true);
            callback.Invoke(value);
        }

        public void WaitForVisit()
        {
            // There is no timeout: this loop ends only once Visit has run on another thread.
            while (!IsReceived())
            {
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
