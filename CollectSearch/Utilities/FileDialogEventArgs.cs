using System;
using Microsoft.Win32;

namespace Utilities
{
    /// <summary>
    /// A file dialog request from a view-model; the view shows the dialog and fills in the result.
    /// </summary>
    public class FileDialogEventArgs : EventArgs
    {
        public bool IsSaveDialog;
        public bool Multiselect;
        public string InitialDirectory;
        public string FileName;
        public string[] FileNames;
        public bool? DialogResult;

        public static void SetFileDialogValues(FileDialog dialog, FileDialogEventArgs e)
        {
            dialog.InitialDirectory = e.InitialDirectory;
            dialog.FileName = e.FileName;
        }
    }
}
