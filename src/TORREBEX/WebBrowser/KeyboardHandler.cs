/*
 * Turns CEF keyboard callbacks into WinForms KeyDown, KeyPress and KeyUp events, and can stop
 * backspace from reaching the browser. CEF calls OnPreKeyEvent before the page gets a key and
 * OnKeyEvent after the page has had its chance. OnKeyEvent builds WinForms event args from the CEF
 * event and raises the matching event with the browser as sender. The backspace rule depends on
 * the static WebBrowserManager.BackspaceNavigation flag.
 */
using System;
using System.Windows.Forms;
using Embedded.WebBrowser;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
    internal class KeyboardHandler : CefKeyboardHandler
    {
        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;
        public event KeyEventHandler KeyUp;

        protected override bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent)
        {
            switch (keyEvent.EventType)
            {
                // RawKeyDown and KeyUp raise KeyDown and KeyUp; CEF's Char events raise KeyPress with
                // the character they carry.
                case CefKeyEventType.RawKeyDown:
                    {
                        var modifier = GetModifier(keyEvent);
                        // The Windows key code is cast straight to Keys and combined with the
                        // modifier bits into KeyData; for example, Ctrl+S becomes Keys.S |
                        // Keys.Control.
                        var args = new KeyEventArgs((Keys)keyEvent.WindowsKeyCode | modifier);
                        OnKeyDown(browser, args);
                    }
                    break;
                case CefKeyEventType.KeyUp:
                    {
                        var modifier = GetModifier(keyEvent);
                        var args = new KeyEventArgs((Keys)keyEvent.WindowsKeyCode | modifier);
                        OnKeyUp(browser, args);
                    }
                    break;
                case CefKeyEventType.Char:
                    OnKeyPress(browser, new KeyPressEventArgs(keyEvent.Character));
                    break;
            }
            // Event types without a case, such as CefKeyEventType.KeyDown, raise nothing. The
            // return value always comes from the base handler, so setting Handled in the raised
            // args does not change what CEF does.
            return base.OnKeyEvent(browser, keyEvent, osEvent);
        }

        /// <summary>
        /// Only Alt, Control and Shift are mapped, and any other CEF flags are dropped. With no
        /// modifiers held, the result is Keys.None.
        /// </summary>
        private static Keys GetModifier(CefKeyEvent keyEvent)
        {
            var modifier = Keys.None;
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.AltDown)) { modifier |= Keys.Alt; }
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.ControlDown)) { modifier |= Keys.Control; }
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.ShiftDown)) { modifier |= Keys.Shift; }
            return modifier;
        }

        /// <summary>
        /// Backspace vs GoBack workaround
        /// Swallows backspace when focus isn't on an editable field and backspace navigation is disabled.
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="keyEvent"></param>
        /// <param name="os_event"></param>
        /// <param name="isKeyboardShortcut"></param>
        /// <returns></returns>
        protected override bool OnPreKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr os_event, out bool isKeyboardShortcut)
        {
            // Returning true below marks the key as handled before CEF passes it on.
            // isKeyboardShortcut is still assigned because it is an out parameter.
            if(!keyEvent.FocusOnEditableField && !WebBrowserManager.BackspaceNavigation)
            {
                if(keyEvent.WindowsKeyCode == (int)Keys.Back)
                {
                    isKeyboardShortcut = false;
                    return true;
                }
            }
          
            return base.OnPreKeyEvent(browser, keyEvent, os_event, out isKeyboardShortcut);
        }

        /// <summary>
        /// These methods are virtual so a subclass can intercept an event before subscribers see
        /// it. The null check skips raising when there are no subscribers.
        /// </summary>
        protected virtual void OnKeyDown(CefBrowser browser, KeyEventArgs e)
        {
            if (null != KeyDown)
            {
                KeyDown(browser, e);
            }
        }

        protected virtual void OnKeyPress(CefBrowser browser, KeyPressEventArgs e)
        {
            if (null != KeyPress)
            {
                KeyPress(browser, e);
            }
        }

        protected virtual void OnKeyUp(CefBrowser browser, KeyEventArgs e)
        {
            if (null != KeyUp)
            {
                KeyUp(browser, e);
            }
        }
    }
}
