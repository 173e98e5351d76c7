/*
 * Holds one print handler for CEF to fetch, and adjusts each child process command line before
 * that process launches.
 */
using Xilium.CefGlue;

namespace BrowserProcess
{
	internal class BrowserProcessHandler : CefBrowserProcessHandler
	{
		private readonly CefPrintHandler printHandler;
		public BrowserProcessHandler()
		{
			
			// Created once here and returned by every GetPrintHandler call, so all print requests
			// share this instance.
			printHandler = new PrintManagement.PrintHandler();
		}

		protected override CefPrintHandler GetPrintHandler()
		{
			return printHandler;
		}

		protected override void OnBeforeChildProcessLaunch(CefCommandLine commandLine)
		{
			
			commandLine.AppendSwitch("no-sandbox");
			
			//disable pdf extensions
			commandLine.AppendSwitch("disable-pdf-extension");

			// A null or empty host path leaves the program CEF already set unchanged.
			if (!string.IsNullOrEmpty(Embedded.WebBrowser.WebBrowserManager.HostApplicationPath))
			{
				commandLine.SetProgram(Embedded.WebBrowser.WebBrowserManager.HostApplicationPath);
			}

			base.OnBeforeChildProcessLaunch(commandLine);
		}
	}
}
