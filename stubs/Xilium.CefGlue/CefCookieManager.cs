// Stand-in for CEF's cookie store: keeps the cookies that responses set, sends them with later
// requests, and visits them on another thread, as CEF does on its IO thread. As in CEF, a visitor
// is never called when there is no cookie.
namespace Xilium.CefGlue
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;

    public sealed class CefCookieManager
    {
        private static readonly CefCookieManager global = new CefCookieManager();
        private readonly List<Cookie> cookies = new List<Cookie>();
        internal readonly CookieContainer Container = new CookieContainer();

        public static CefCookieManager GetGlobal() { return global; }

        public bool VisitAllCookies(CefCookieVisitor visitor)
        {
            Cookie[] visited;
            lock (cookies) visited = cookies.ToArray();
            ThreadPool.QueueUserWorkItem(state =>
            {
                for (var i = 0; i < visited.Length; i++)
                {
                    var cookie = visited[i];
                    bool delete;
                    var cefCookie = new CefCookie
                    {
                        Name = cookie.Name, Value = cookie.Value, Domain = cookie.Domain, Path = cookie.Path,
                        Secure = cookie.Secure, HttpOnly = cookie.HttpOnly, Creation = cookie.TimeStamp, LastAccess = cookie.TimeStamp,
                        Expires = cookie.Expires == DateTime.MinValue ? (DateTime?)null : cookie.Expires
                    };
                    if (!visitor.Visit(cefCookie, i, visited.Length, out delete)) break;
                }
            });
            return true;
        }

        internal void Keep(CookieCollection received)
        {
            lock (cookies)
            {
                foreach (Cookie cookie in received)
                {
                    cookies.RemoveAll(kept => kept.Name == cookie.Name && kept.Domain == cookie.Domain && kept.Path == cookie.Path);
                    cookies.Add(cookie);
                }
            }
        }
    }
}
