/*
 * Carries the text after the js| prefix of an alert to JsRunResultReceived subscribers; Result is
 * set only by the constructor.
 */
namespace Embedded.WebBrowser
{
    using System;

    public class JsRunResultReceiveEventArgs : EventArgs
    {
        private string _result = null;

        public string Result { get { return _result; } private set { _result = value; } }

        public JsRunResultReceiveEventArgs(string result) {
            this.Result = result;
        }
    }
}
