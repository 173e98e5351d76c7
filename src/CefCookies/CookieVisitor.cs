/*
 * Collects the cookies CEF hands over one at a time. Each one is converted to a Cookie and added
 * to a list, and a flag is raised when the last of the reported total arrives. Callers poll
 * WaitForCompletion, which sleeps in 20 ms steps until that flag is set, and then read the list
 * from GetCookies.
 */
namespace CefCookies
{
    using Embedded.WebBrowser;
    using Xilium.CefGlue;
    using System.Collections.Generic;
    using System.Threading;

    internal class CookieVisitor : CefCookieVisitor
    {
        private readonly List<Cookie> cookies;
        private bool visitComplete;

        public CookieVisitor()
        {
            this.cookies = new List<Cookie>();
            this.SetVisitComplete(false);
        }

        public List<Cookie> GetCookies()
        {
            return this.cookies;
        }

        public bool IsVisitComplete() => 
            this.visitComplete;

        private void SetVisitComplete(bool complete)
        {
            this.visitComplete = complete;
        }

        protected override bool Visit(CefCookie cefCookie, int count, int total, out bool delete)
        {
            // Leaving delete false keeps every visited cookie in the browser's store.
            delete = false;
            this.SetVisitComplete(false);
            this.cookies.Add(cefCookie.ToCookie());
            // count is zero-based, so with total 3 the third call (count 2) gives 3 >= 3 and marks
            // the visit complete.
            if ((count + 1) >= total)
            {
                this.SetVisitComplete(true);
            }
            return true;
        }

        public void WaitForCompletion()
        {
            while (!this.IsVisitComplete())
            {
                Thread.Sleep(20);
            }
        }

        public void Delay(int milliseconds)
        {
            // Sleeps in 20 ms steps, so 50 gives two steps (40 ms) and anything under 20
            // gives none.
            int remaining = milliseconds / 20;
            while (remaining-- > 0)
            {
                Thread.Sleep(20);
            }
        }
    }
}
