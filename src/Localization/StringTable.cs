namespace Localization
{
    using System;

    /// <summary>
    /// Looks up the product's hidden strings. Their text is not restored here: each lookup gives
    /// back its key as text.
    /// </summary>
    internal static class StringTable
    {
        public static String Vjk0LLPI54(Int32 key)
        {
            return key.ToString();
        }
    }
}
