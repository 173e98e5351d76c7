// Stand-in for DevExpress's RichEditControl: holds HtmlText and shows a Windows Forms print
// preview of that text as it is (the markup is not rendered).
namespace DevExpress.XtraRichEdit
{
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    public class RichEditControl : Control
    {
        public string HtmlText { get; set; }

        public void ShowPrintPreview()
        {
            var document = new PrintDocument();
            document.PrintPage += (sender, e) =>
                e.Graphics.DrawString(HtmlText ?? string.Empty, Font, Brushes.Black, e.MarginBounds);
            using (var dialog = new PrintPreviewDialog { Document = document })
            {
                dialog.ShowDialog();
            }
        }
    }
}
