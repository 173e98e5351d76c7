/*
 * Holds one cookie as plain settable properties with no checks; WebBrowserManager.GetCookies
 * returns a list of these.
 */
namespace Embedded.WebBrowser
{
    using System;

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public bool HttpOnly { get; set; }
        public DateTime Creation { get; set; }
        public DateTime LastAccess { get; set; }
        public DateTime? Expires { get; set; }
    }
}
