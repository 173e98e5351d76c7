/*
 * Turns CEF keyboard events into Windows Forms key events and raises them to subscribers
 * registered through the Add/Remove method pairs, passing the browser as the sender. OnKeyEvent
 * maps raw key-down and key-up events to KeyEventArgs that combine the Windows key code with Alt,
 * Control and Shift flags, and maps character events to KeyPressEventArgs. It then returns the
 * base result. OnPreKeyEvent runs before the browser handles a key and can consume backspace.
 */
namespace BrowserKeyInput {
    using System;
    using System.Windows.Forms;
    using Xilium.CefGlue;
    internal class BrowserKeyboardHandler: CefKeyboardHandler {
        /// <summary>
        /// These events are private, so callers can subscribe only through the Add/Remove pairs
        /// below; each is null while it has no subscribers.
        /// </summary>
        private event KeyEventHandler keyDown;
        private event KeyPressEventHandler keyPress;
        private event KeyEventHandler keyUp;
        public void AddKeyDownHandler(KeyEventHandler handler) {
            keyDown += handler;
        }
        public void RemoveKeyDownHandler(KeyEventHandler handler) {
            keyDown -= handler;
        }
        public void AddKeyPressHandler(KeyPressEventHandler handler) {
            keyPress += handler;
        }
        public void RemoveKeyPressHandler(KeyPressEventHandler handler) {
            keyPress -= handler;
        }
        public void AddKeyUpHandler(KeyEventHandler handler) {
            keyUp += handler;
        }
        public void RemoveKeyUpHandler(KeyEventHandler handler) {
            keyUp -= handler;
        }
        protected override bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent) {
            switch (keyEvent.EventType) {
                case CefKeyEventType.RawKeyDown:
                    var modifiers = GetModifierKeys(keyEvent);
                    // The key code is ORed with the modifier bits. For example, Ctrl+A gives 0x41
                    // | 0x20000, which is Keys.A | Keys.Control.
                    var args = new KeyEventArgs((Keys)(keyEvent.WindowsKeyCode | (int)modifiers));
                    OnKeyDown(browser, args);
                    break;
                case CefKeyEventType.KeyUp:
                    modifiers = GetModifierKeys(keyEvent);
                    args = new KeyEventArgs((Keys)(keyEvent.WindowsKeyCode | (int)modifiers));
                    OnKeyUp(browser, args);
                    break;
                // The key press is built from the character event, so Shift and the layout count.
                case CefKeyEventType.Char:
                    OnKeyPress(browser, new KeyPressEventArgs(keyEvent.Character));
                    break;
                default:
                    break;
            }
            // What subscribers do, including setting Handled on the args, has no effect on this
            // return value; only the base implementation decides it.
            return base.OnKeyEvent (browser, keyEvent, osEvent);
        }
        /// <summary>
        /// Only Alt, Control and Shift are mapped; any other CEF flags are dropped.
        /// </summary>
        private static Keys GetModifierKeys(CefKeyEvent keyEvent) {
            var modifiers = Keys.None;
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.AltDown)) modifiers |= Keys.Alt;
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.ControlDown)) modifiers |= Keys.Control;
            if (keyEvent.Modifiers.HasFlag(CefEventFlags.ShiftDown)) modifiers |= Keys.Shift;
            return modifiers;
        }
        protected override bool OnPreKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent, out bool isKeyboardShortcut) {
            if (!keyEvent.FocusOnEditableField && !Embedded.WebBrowser.WebBrowserManager.BackspaceNavigation) {
                // Returning true consumes backspace before the browser sees it, so it cannot
                // navigate back. This happens only when the focus is outside an editable field
                // and backspace navigation is turned off.
                if (keyEvent.WindowsKeyCode == (int)Keys.Back) {
                    // The out parameter must be assigned before this early return.
                    isKeyboardShortcut = false;
                    return true;
                }
            }
            return base.OnPreKeyEvent(browser, keyEvent, osEvent, out isKeyboardShortcut);
        }
        protected virtual void OnKeyDown(CefBrowser browser, KeyEventArgs args) {
            // The delegate is copied before the null check, so removing the last handler between
            // the check and the call cannot cause a null call.
            var handler = keyDown;
            if (null != handler) handler(browser, args);
        }
        protected virtual void OnKeyPress(CefBrowser browser, KeyPressEventArgs args) {
            var handler = keyPress;
            if (null != handler) handler(browser, args);
        }
        protected virtual void OnKeyUp(CefBrowser browser, KeyEventArgs args) {
            var handler = keyUp;
            if (null != handler) handler(browser, args);
        }
    }
}
