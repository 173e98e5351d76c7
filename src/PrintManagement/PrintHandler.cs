/*
 * Answers CEF's print callbacks without doing any work. Dialog and job requests return false,
 * reset and settings do nothing, and the PDF paper size is an empty CefSize.
 */
using Xilium.CefGlue;

namespace PrintManagement
{
	class PrintHandler : CefPrintHandler
	{

		protected override bool OnPrintDialog(bool hasSelection, CefPrintDialogCallback callback)
		{
			return false;
		}

		protected override bool OnPrintJob(string documentName, string pdfFilePath, CefPrintJobCallback callback)
		{
			return false;
		}

		protected override void OnPrintReset()
		{
		}

		protected override CefSize GetPdfPaperSize(int deviceUnitsPerInch)
		{
			return new CefSize();
		}

		protected override void OnPrintSettings(CefPrintSettings settings, bool getDefaults)
		{
			
		}
	}
}
