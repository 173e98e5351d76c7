// Stand-in for CefGlue's CefRuntime: keeps the application and the registered schemes. It starts
// no process: where CEF would launch its render process, it writes that command line to standard
// error instead.
namespace Xilium.CefGlue
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class CefRuntime
    {
        private static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "html", "text/html" }, { "htm", "text/html" }, { "txt", "text/plain" }, { "css", "text/css" },
            { "js", "application/javascript" }, { "json", "application/json" }, { "xml", "text/xml" },
            { "png", "image/png" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "gif", "image/gif" },
            { "svg", "image/svg+xml" }, { "pdf", "application/pdf" }, { "zip", "application/zip" }
        };
        private static readonly Dictionary<string, CefSchemeHandlerFactory> schemes = new Dictionary<string, CefSchemeHandlerFactory>(StringComparer.OrdinalIgnoreCase);
        private static CefApp application;
        private static bool renderProcessStarted;

        /// <summary>
        /// Does nothing here; CefGlue's Load finds and loads the native CEF library.
        /// </summary>
        public static void Load() { }

        /// <summary>Returns -1 in the browser process, as CEF does; this stand-in is only ever that.</summary>
        public static int ExecuteProcess(CefMainArgs args, CefApp app, IntPtr windowsSandboxInfo) { return -1; }

        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp app, IntPtr windowsSandboxInfo)
        {
            application = app;
        }

        public static void Shutdown()
        {
            application = null;
            renderProcessStarted = false;
            schemes.Clear();
        }

        /// <summary>
        /// domainName is ignored, so the factory serves every domain, whereas CEF limits it to that
        /// domain when one is given.
        /// </summary>
        public static bool RegisterSchemeHandlerFactory(string schemeName, string domainName, CefSchemeHandlerFactory factory)
        {
            schemes[schemeName] = factory;
            return true;
        }

        internal static CefSchemeHandlerFactory GetSchemeHandlerFactory(string schemeName)
        {
            CefSchemeHandlerFactory factory;
            return schemes.TryGetValue(schemeName, out factory) ? factory : null;
        }

        /// <summary>
        /// Knows only the extensions in mimeTypes and gives null for others, where CEF covers many
        /// more.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            string mimeType;
            return mimeTypes.TryGetValue(extension.TrimStart('.'), out mimeType) ? mimeType : null;
        }

        public static string[] GetExtensionsForMimeType(string mimeType)
        {
            return mimeTypes.Where(pair => string.Equals(pair.Value, mimeType, StringComparison.OrdinalIgnoreCase)).Select(pair => pair.Key).ToArray();
        }

        /// <summary>Called before each browser: the first one is where CEF starts its render process.</summary>
        internal static void EnsureRenderProcess()
        {
            if (application == null) throw new InvalidOperationException("CefRuntime.Initialize has not been called.");
            if (renderProcessStarted) return;
            renderProcessStarted = true;
            var commandLine = new CefCommandLine(System.Reflection.Assembly.GetEntryAssembly()?.Location ?? "", "type=renderer");
            var browserProcessHandler = application.GetBrowserProcessHandler();
            if (browserProcessHandler != null) browserProcessHandler.OnBeforeChildProcessLaunch(commandLine);
            Console.Error.WriteLine(commandLine);
            var renderProcessHandler = application.GetRenderProcessHandler();
            if (renderProcessHandler != null) renderProcessHandler.OnWebKitInitialized();
        }
    }
}
