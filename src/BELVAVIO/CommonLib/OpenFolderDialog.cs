/*
 * Folder picker for the search and bulk-convert dialogs: the private OpenFileDialog wrapper with
 * IsFolderPicker set, so the chosen folder comes back through FileName.
 */
using System.Windows;

namespace BELVAVIO.CommonLib
{
    public class OpenFolderDialog
    {
        private readonly Private.OpenFileDialog dialog = new Private.OpenFileDialog { IsFolderPicker = true };

        public string InitialDirectory
        {
            get { return dialog.InitialDirectory; }
            set { dialog.InitialDirectory = value; }
        }

        public string FileName
        {
            get { return dialog.FileName; }
        }

        public bool? ShowDialog(Window owner)
        {
            return dialog.ShowDialog(owner);
        }
    }
}
