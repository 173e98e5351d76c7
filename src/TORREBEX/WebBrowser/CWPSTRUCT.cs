/*
 * Mirrors the Win32 CWPSTRUCT layout that a WH_CALLWNDPROC hook receives, with fields in native
 * order.
 */
using System;
namespace TORREBEX.WebBrowser
{
    internal struct CWPSTRUCT
    {
        public IntPtr Lparam;

        public IntPtr Wparam;

        public int Message;

        public IntPtr Hwnd;
    }
}
