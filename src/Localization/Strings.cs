/*
 * Filter string fragments in the Name|pattern format of file dialog filters.
 */
namespace Localization
{
    using System;

    internal static class Strings
    {
        public static readonly String DialogHandler_OnFileDialog__All_files = "|All files|*.*";

        public static readonly String DialogHandler_OnFileDialog_Custom_files = "Custom files|*.";
    }
}
