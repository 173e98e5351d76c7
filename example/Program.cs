namespace Example
{
    using System;
    using System.Windows.Forms;
    using Embedded.WebBrowser;
    using TORREBEX.WebBrowser;
    using Xilium.CefGlue;

    /// <summary>
    /// Does the host program's part: starts CEF, shows the browser control for the URL given on
    /// the command line, prints its load events, and shuts CEF down when the form closes.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            CefRuntime.Load();
            var mainArgs = new CefMainArgs(args);
            var app = new Embedded.WebBrowser.CefApp();
            var exitCode = CefRuntime.ExecuteProcess(mainArgs, app, IntPtr.Zero);
            if (exitCode != -1)
            {
                return exitCode;
            }

            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example.exe URL");
                return 1;
            }

            WebBrowserManager.HostApplicationPath = Application.ExecutablePath;
            CefRuntime.Initialize(mainArgs, new CefSettings(), app, IntPtr.Zero);
            app.RegisterSchemes();

            var form = new Form { Text = "Example", Width = 800, Height = 600 };
            var browserEx = new CefWebBrowserEx(args[0]);
            browserEx.Browser.LoadEnd += (sender, e) => Console.WriteLine("LoadEnd " + e.HttpStatusCode);
            browserEx.Browser.LoadingStateChanged += (sender, e) =>
                Console.WriteLine("LoadingStateChanged loading={0} back={1} forward={2}", e.IsLoading, e.CanGoBack, e.CanGoForward);
            form.Controls.Add(browserEx);
            Application.Run(form);

            CefRuntime.Shutdown();
            return 0;
        }
    }
}
