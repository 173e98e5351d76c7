/*
 * Replaces the browser's own file dialogs with Windows Forms dialogs. OnFileDialog picks a save or
 * open dialog from the mode flags and builds its Filter from the accepted MIME types. It then
 * shows the dialog modally and hands the chosen paths, or a cancellation, back through the CEF
 * callback. For save dialogs each filter label comes from GetFileTypeDescription. That method
 * looks the MIME type up under HKEY_CLASSES_ROOT and follows its default value to a second key,
 * whose default value becomes the label.
 */
namespace FileDialogs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using Embedded.WebBrowser;
    using Localization;
    using Microsoft.Win32;
    using Xilium.CefGlue;

    internal class FileDialogHandler : CefDialogHandler
    {
        /// <summary>
        /// Save mode shows a SaveFileDialog and every other mode an OpenFileDialog. It calls
        /// Continue when the user confirms and Cancel when not, and returns true either way, so
        /// the browser shows no dialog of its own.
        /// </summary>
        protected override bool OnFileDialog(CefBrowser browser, CefFileDialogMode mode, String title, String defaultFilePath,
					             String[] acceptFilters, Int32 selectedAcceptFilter,
					             CefFileDialogCallback callback)
        {
            if (mode.HasFlag(CefFileDialogMode.Save))
            {
                SaveFileDialog dialog = new SaveFileDialog();
                try
                {
                    // FileInfo throws on a null, empty or malformed defaultFilePath. The empty
                    // catch then leaves the dialog with no suggested name and without the
                    // AddExtension and RestoreDirectory settings.
                    FileInfo fi = new FileInfo(defaultFilePath);
                    dialog.AddExtension = true;
                    dialog.RestoreDirectory = true;
                    dialog.FileName = fi.Name;
                }
                catch { }
                List<String> filters = new List<String>();

                foreach (String mimeType in acceptFilters)
                {
                    String description = GetFileTypeDescription(mimeType);
                    // A MIME type is left out of the filter when GetFileTypeDescription returns
                    // null or empty, as it does on a registry error.
                    if (!String.IsNullOrEmpty(description))
                    {
                        filters.Add(description + StringTable.Vjk0LLPI54(4520) + mimeType);
                    }
                }

                // With no usable types, the all-files entry alone is the filter, with any leading
                // '|' trimmed. Otherwise that entry is appended after the joined entries, keeping
                // its separator.
                if (filters.Count == 0)
                {
                    dialog.Filter = Strings.DialogHandler_OnFileDialog__All_files.TrimStart('|');
                }
                else
                {
                    dialog.Filter = String.Join(StringTable.Vjk0LLPI54(4528), filters);
                    dialog.Filter += Strings.DialogHandler_OnFileDialog__All_files;
                }

                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // An existing file at the chosen path is deleted before CEF is told to
                        // continue. A failed delete is ignored, and the path is still passed on.
                        if (dialog.FileNames.Length > 0 && File.Exists(dialog.FileNames[0]))
                        {
                            File.Delete(dialog.FileNames[0]);
                        }
                    }
                    catch { }
                    // The first argument is the selected accept filter index, passed as 0 whatever
                    // filter the user picked.
                    callback.Continue(0, dialog.FileNames);
                    return true;
                }

                callback.Cancel();
                return true;
            }
            else
            {
                var openDialog = new OpenFileDialog();
                // Multiple selection and the read-only checkbox follow the OpenMultiple and
                // HideReadOnlyFlag bits of mode.
                openDialog.Multiselect = mode.HasFlag(CefFileDialogMode.OpenMultiple);
                openDialog.ShowReadOnly = !mode.HasFlag(CefFileDialogMode.HideReadOnlyFlag);
                List<String> filters = new List<String>();

                foreach (String mimeType in acceptFilters)
                {
                    // Open dialogs use the extensions CEF reports for each MIME type, not registry
                    // descriptions, all gathered into one list.
                    filters.AddRange(CefRuntime.GetExtensionsForMimeType(mimeType));
                }

                if (filters.Count == 0)
                {
                    openDialog.Filter = Strings.DialogHandler_OnFileDialog__All_files.TrimStart('|');
                }
                else
                {
                    // All extensions go into a single entry after the custom-files label, and the
                    // all-files entry follows it.
                    openDialog.Filter = Strings.DialogHandler_OnFileDialog_Custom_files + String.Join(StringTable.Vjk0LLPI54(4534), filters);
                    openDialog.Filter += Strings.DialogHandler_OnFileDialog__All_files;
                }

                if (DialogResult.OK == openDialog.ShowDialog())
                {
                    callback.Continue(0, openDialog.FileNames);
                    return true;
                }

                callback.Cancel();
                return true;
            }
        }

        public static String GetFileTypeDescription(String mimeType)
        {
            // The default is the custom-files label with trailing '|', '*' and '.' removed,
            // returned when the MIME type key is missing. Any exception returns an empty string
            // instead, for example a null progId passed to OpenSubKey or a default value that is
            // not a string. If the second key has no default value, description becomes null, and
            // OnFileDialog skips the type just the same.
            String description = Strings.DialogHandler_OnFileDialog_Custom_files.TrimEnd('|', '*', '.');
            try
            {
                var typeKey = Registry.ClassesRoot.OpenSubKey(mimeType);
                if (typeKey != null)
                {
                    var progId = (String)typeKey.GetValue(null);
                    typeKey.Close();
                    var progIdKey = Registry.ClassesRoot.OpenSubKey(progId);
                    if (progIdKey != null)
                    {
                        description = (string)progIdKey.GetValue(null);
                        progIdKey.Close();
                    }
                }
            }
            catch
            {
                return String.Empty;
            }
            return description;
        }
    }
}
