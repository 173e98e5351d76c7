/*
 * Declares user32 calls for key state, window messages and window placement, and writes the print
 * preview's page setup to the current user's registry.
 */
namespace Native
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    internal static class Input
    {
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int keyCode);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// Writes the page setup that the WebBrowser print preview reads: whether backgrounds are
        /// printed, and the header and footer.
        /// </summary>
        public static void WritePageSetup(bool printBackground, string header, string footer)
        {
            // CreateSubKey opens the key, or creates it if it is absent, and the using closes it
            // after the three writes.
            using (var pageSetup = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\PageSetup"))
            {
                // Written as the string yes or no, not as a number.
                pageSetup.SetValue("Print_Background", printBackground ? "yes" : "no");
                // A null header or footer makes SetValue throw, after the earlier values are
                // already written.
                pageSetup.SetValue("header", header);
                pageSetup.SetValue("footer", footer);
            }
        }
    }
}
