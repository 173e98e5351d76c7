/*
 * Adds a ToCookie extension that copies a CEF cookie's name, value, scope, flags and timestamps
 * into a new Cookie.
 */
namespace Embedded.WebBrowser
{
    using Xilium.CefGlue;

    public static class CefExtension
    {
        internal static Cookie ToCookie(this CefCookie cookie)
        {
            return new Cookie { Name = cookie.Name, Value = cookie.Value, Domain = cookie.Domain, Path = cookie.Path, Secure = cookie.Secure, HttpOnly = cookie.HttpOnly, Creation = cookie.Creation, LastAccess = cookie.LastAccess, Expires = cookie.Expires };
        }
    }
}
