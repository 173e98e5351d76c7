namespace Embedded.WebBrowser
{
    using Xilium.CefGlue;

    public static class CefExtension
    {
        /// <summary>
        /// Copies each field one-to-one from the browser cookie into the app's own Cookie.
        /// </summary>
        internal static Cookie ToCookie(this CefCookie e)
        {
            return new Cookie { Name = e.Name, Value = e.Value, Domain = e.Domain, Path = e.Path, Secure = e.Secure, HttpOnly = e.HttpOnly, Creation = e.Creation, LastAccess = e.LastAccess, Expires = e.Expires };
        }
    }
}
