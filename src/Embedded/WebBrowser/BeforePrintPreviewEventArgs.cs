/*
 * Event data passed to BeforePrintPreview subscribers before JSDialogHandler shows a rich-edit
 * print preview, so subscribers can fill the control themselves.
 */
namespace Embedded.WebBrowser
{
    using DevExpress.XtraRichEdit;
    using System;

    public class BeforePrintPreviewEventArgs : EventArgs
    {
        private RichEditControl _richEditControl;
        private string _printText;
        private bool _handled;

        internal BeforePrintPreviewEventArgs(RichEditControl control, string printText)
        {
            this.RichEditControl = control;
            this.PrintText = printText;
        }

        public RichEditControl RichEditControl
        {
            get { return _richEditControl; }
            set { _richEditControl = value;}
        }

        public string PrintText
        {
            get { return _printText; }
            set { _printText = value; }
        }

        /// <summary>
        /// When true, the control is previewed as it is, and PrintText is not loaded into it as
        /// HTML.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

    }
}
