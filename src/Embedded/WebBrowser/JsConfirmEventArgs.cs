namespace Embedded.WebBrowser
{
    using System;

    public class JsConfirmEventArgs : EventArgs
    {
        public JsConfirmEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }

        /// <summary>
        /// Set by a subscriber that answers the confirm itself with Result.
        /// </summary>
        public bool Handled { get; set; }

        public bool Result { get; set; }
    }
}
