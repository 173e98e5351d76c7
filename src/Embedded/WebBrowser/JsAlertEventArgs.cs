namespace Embedded.WebBrowser
{
    using System;

    public class JsAlertEventArgs : EventArgs
    {
        public JsAlertEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }

        /// <summary>
        /// Set by a subscriber that has shown the message itself, so no message box is shown.
        /// </summary>
        public bool Handled { get; set; }
    }
}
