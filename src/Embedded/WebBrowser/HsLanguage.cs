namespace Embedded.WebBrowser
{
    using System;

    /// <summary>
    /// Looks up the product's hidden texts by key. Their text is not restored here: each lookup
    /// gives back its key.
    /// </summary>
    internal static class HsLanguage
    {
        public static String EL94duRTfC(String key)
        {
            return key;
        }
    }
}
