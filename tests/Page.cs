namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using TORREBEX.WebBrowser;
    using Xilium.CefGlue;
    using Xunit;

    /// <summary>
    /// A shown form holding the browser control, as a host program builds it; CEF is started
    /// once, as the example starts it.
    /// </summary>
    internal sealed class Page : IDisposable
    {
        static Page()
        {
            StartCef();
        }

        /// <summary>Starts CEF as the example does.</summary>
        public static void StartCef()
        {
            CefRuntime.Load();
            var app = new Embedded.WebBrowser.CefApp();
            CefRuntime.Initialize(new CefMainArgs(new string[0]), new CefSettings(), app, IntPtr.Zero);
            app.RegisterSchemes();
        }

        public Page(string url)
        {
            Form = new Form { Width = 640, Height = 480 };
            Control = new CefWebBrowserEx(url);
            Form.Controls.Add(Control);
            Form.Show();
        }

        public Form Form { get; private set; }

        public CefWebBrowserEx Control { get; private set; }

        public CefWebBrowser Browser { get { return (CefWebBrowser)Control.Browser; } }

        /// <summary>The page as the browser shows it.</summary>
        public string Text { get { return Browser.Controls.Count > 0 ? Browser.Controls[0].Text : null; } }

        /// <summary>Runs the form's messages until the condition holds, for at most ten seconds.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "timed out");
        }

        /// <summary>Answers each modal dialog that opens, from a timer on this thread, until disposed.</summary>
        public static IDisposable AnswerDialogs(Action<Form> answer)
        {
            var answered = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                if (dialog != null && answered.Add(dialog)) answer(dialog);
            };
            timer.Start();
            return timer;
        }

        public static void Click(Form dialog, string button)
        {
            dialog.Controls.OfType<Button>().First(control => control.Text == button).PerformClick();
        }

        /// <summary>Hands a window message to the control as its window procedure gets it.</summary>
        public static void Send(Control control, int message, int wParam)
        {
            var arguments = new object[] { Message.Create(control.Handle, message, (IntPtr)wParam, IntPtr.Zero) };
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, arguments);
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
