/*
 * Shows modal Windows Forms open and save dialogs and returns the chosen paths as plain strings.
 * The string-extension overloads wrap one extension into a one-entry ExtensionFilter array through
 * GetFilters and pass it to the array overloads. The array overloads build the dialog's filter
 * text with GetFilter. WindowWrapper exposes a raw window handle as an IWin32Window.
 */
using System;
using System.Linq;
using System.Windows.Forms;


namespace SFB
{   
    /// <summary>
    /// One dialog filter entry: a label and the extensions it matches, written without the leading
    /// dot.
    /// </summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    /// <summary>
    /// Native open and save dialogs, on Windows Forms' OpenFileDialog and SaveFileDialog.
    /// </summary>
    public class StandaloneFileBrowser
    {
        /// <summary>
        /// The chosen paths, or an empty array when the dialog is cancelled.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Multiselect = multiselect;
                dialog.Filter = GetFilter(extensions);
                if (!string.IsNullOrEmpty(directory))
                    dialog.InitialDirectory = directory;
                // On OK, FileNames holds the picked paths, one when multiselect is off; any other
                // result gives an empty array, which callers test by length.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileNames : new string[0];
            }
        }

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            return OpenFilePanel(title, directory, GetFilters(extension), multiselect);
        }

        /// <summary>
        /// The chosen path, or "" when the dialog is cancelled.
        /// </summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title;
                dialog.FileName = defaultName;
                dialog.Filter = GetFilter(extensions);
                // The first extension of the first filter becomes the default, so "sample" with
                // "png" is saved as sample.png when the user types no extension.
                if (extensions != null && extensions.Length > 0 && extensions[0].Extensions.Length > 0)
                    dialog.DefaultExt = extensions[0].Extensions[0];
                if (!string.IsNullOrEmpty(directory))
                    dialog.InitialDirectory = directory;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
            }
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return SaveFilePanel(title, directory, defaultName, GetFilters(extension));
        }

        static ExtensionFilter[] GetFilters(string extension)
        {
            // Leading dots are removed, so ".png" and "png" both give the pattern *.png; a null or
            // empty extension yields null, which GetFilter turns into the all-files filter.
            return string.IsNullOrEmpty(extension) ? null : new[] { new ExtensionFilter("", extension.TrimStart('.')) };
        }

        /// <summary>
        /// "txt文件|*.txt|srt文件|*.srt"; no filters give all files.
        /// </summary>
        static string GetFilter(ExtensionFilter[] extensions)
        {
            if (extensions == null || extensions.Length == 0)
                return "All files|*.*";
            return string.Join("|", extensions.Select(e =>
            {
                string patterns = string.Join(";", e.Extensions.Select(x => "*." + x));
                // An unnamed filter shows its patterns as its label, e.g. ExtensionFilter("",
                // "png", "jpg") gives "*.png;*.jpg|*.png;*.jpg".
                return (e.Name == "" ? patterns : e.Name) + "|" + patterns;
            }));
        }
    }

    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
