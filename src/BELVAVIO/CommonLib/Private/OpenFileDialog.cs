/*
 * Wraps one Windows API Code Pack CommonOpenFileDialog so callers can use it like a WPF-style
 * dialog. The constructor creates the inner dialog, and every property, method and override here
 * forwards to that single instance with no logic of its own. Options are set first, ShowDialog
 * then shows the shell dialog and turns its result into a nullable bool, and the selection
 * properties are read afterward. ShowDialog is the one member that changes what passes through.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows;

namespace BELVAVIO.CommonLib.Private
{
    /// <summary>
    /// ファイルエクスプローラを開いてファイルを選択
    /// </summary>
    public class OpenFileDialog
    {
        /// <summary>
        /// Created once in the constructor and never reassigned, so every member below reads and
        /// writes this one object's state.
        /// </summary>
        private CommonOpenFileDialog base_dialog = null;

        public OpenFileDialog()
        {
            base_dialog = new CommonOpenFileDialog();
        }

        public bool AddToMostRecentlyUsedList
        {
            get { return base_dialog.AddToMostRecentlyUsedList; }
            set { base_dialog.AddToMostRecentlyUsedList = value; }
        }

        public bool AllowNonFileSystemItems
        {
            get { return base_dialog.AllowNonFileSystemItems; }
            set { base_dialog.AllowNonFileSystemItems = value; }
        }

        public bool AllowPropertyEditing
        {
            get { return base_dialog.AllowPropertyEditing; }
            set { base_dialog.AllowPropertyEditing = value; }
        }

        public CommonFileDialogControlCollection<CommonFileDialogControl> Controls
        {
            get { return base_dialog.Controls; }
        }

        /// <summary>
        /// Lets the shell keep separate remembered state, such as the last folder, for dialogs that
        /// share this Guid.
        /// </summary>
        public Guid CookieIdentifier
        {
            get { return base_dialog.CookieIdentifier; }
            set { base_dialog.CookieIdentifier = value; }
        }

        /// <summary>
        /// Used only when the shell has no recently used folder to open in; InitialDirectory, by
        /// contrast, is applied every time.
        /// </summary>
        public string DefaultDirectory
        {
            get { return base_dialog.DefaultDirectory; }
            set { base_dialog.DefaultDirectory = value; }
        }

        public ShellContainer DefaultDirectoryShellContainer
        {
            get { return base_dialog.DefaultDirectoryShellContainer; }
            set { base_dialog.DefaultDirectoryShellContainer = value; }
        }

        public string DefaultExtension
        {
            get { return base_dialog.DefaultExtension; }
            set { base_dialog.DefaultExtension = value; }
        }

        public string DefaultFileName
        {
            get { return base_dialog.DefaultFileName; }
            set { base_dialog.DefaultFileName = value; }
        }

        public bool EnsureFileExists
        {
            get { return base_dialog.EnsureFileExists; }
            set { base_dialog.EnsureFileExists = value; }
        }

        public bool EnsurePathExists
        {
            get { return base_dialog.EnsurePathExists; }
            set { base_dialog.EnsurePathExists = value; }
        }

        public bool EnsureReadOnly
        {
            get { return base_dialog.EnsureReadOnly; }
            set { base_dialog.EnsureReadOnly = value; }
        }

        public bool EnsureValidNames
        {
            get { return base_dialog.EnsureValidNames; }
            set { base_dialog.EnsureValidNames = value; }
        }

        /// <summary>
        /// These selection getters have no setters: they report what the user picked, so read them
        /// after ShowDialog rather than before.
        /// </summary>
        public ShellObject FileAsShellObject
        {
            get { return base_dialog.FileAsShellObject; }
        }

        public string FileName
        {
            get { return base_dialog.FileName; }
        }

        public IEnumerable<string> FileNames
        {
            get { return base_dialog.FileNames; }
        }

        public ICollection<ShellObject> FilesAsShellObject
        {
            get { return base_dialog.FilesAsShellObject; }
        }

        public CommonFileDialogFilterCollection Filters
        {
            get { return base_dialog.Filters; }
        }

        public string InitialDirectory
        {
            get { return base_dialog.InitialDirectory; }
            set { base_dialog.InitialDirectory = value; }
        }

        public ShellContainer InitialDirectoryShellContainer
        {
            get { return base_dialog.InitialDirectoryShellContainer; }
            set { base_dialog.InitialDirectoryShellContainer = value; }
        }

        /// <summary>
        /// Turning this on makes the dialog pick folders instead of files; the chosen folder comes
        /// back through FileName.
        /// </summary>
        public bool IsFolderPicker
        {
            get { return base_dialog.IsFolderPicker; }
            set { base_dialog.IsFolderPicker = value; }
        }

        public bool Multiselect
        {
            get { return base_dialog.Multiselect; }
            set { base_dialog.Multiselect = value; }
        }

        public bool NavigateToShortcut
        {
            get { return base_dialog.NavigateToShortcut; }
            set { base_dialog.NavigateToShortcut = value; }
        }

        public bool RestoreDirectory
        {
            get { return base_dialog.RestoreDirectory; }
            set { base_dialog.RestoreDirectory = value; }
        }

        /// <summary>
        /// Read-only, like the selection results: it reports which entry of Filters was active when
        /// the dialog closed.
        /// </summary>
        public int SelectedFileTypeIndex
        {
            get { return base_dialog.SelectedFileTypeIndex; }
        }

        public bool ShowHiddenItems
        {
            get { return base_dialog.ShowHiddenItems; }
            set { base_dialog.ShowHiddenItems = value; }
        }

        public bool ShowPlacesList
        {
            get { return base_dialog.ShowPlacesList; }
            set { base_dialog.ShowPlacesList = value; }
        }

        public string Title
        {
            get { return base_dialog.Title; }
            set { base_dialog.Title = value; }
        }

        /// <summary>
        /// Adds a place to the dialog's navigation pane; location chooses whether it goes at the
        /// top or the bottom of that list.
        /// </summary>
        public void AddPlace(ShellContainer place, FileDialogAddPlaceLocation location)
        {
            base_dialog.AddPlace(place, location);
        }

        public void AddPlace(string path, FileDialogAddPlaceLocation location)
        {
            base_dialog.AddPlace(path, location);
        }

        public void ApplyCollectionChanged()
        {
            base_dialog.ApplyCollectionChanged();
        }

        public void ApplyControlPropertyChange(string propertyName, DialogControl control)
        {
            base_dialog.ApplyControlPropertyChange(propertyName, control);
        }

        /// <summary>
        /// Releases the inner dialog. The class does not declare IDisposable, so a using block
        /// won't accept it and callers must call this directly.
        /// </summary>
        public void Dispose()
        {
            base_dialog.Dispose();
        }

        public bool IsCollectionChangeAllowed()
        {
            return base_dialog.IsCollectionChangeAllowed();
        }

        public bool IsControlPropertyChangeAllowed(string propertyName, DialogControl control)
        {
            return base_dialog.IsControlPropertyChangeAllowed(propertyName, control);
        }

        public void ResetUserSelections()
        {
            base_dialog.ResetUserSelections();
        }

        /// <summary>
        /// Shows the dialog modally; with wnd null it uses the parentless overload, otherwise wnd
        /// becomes the owner. Cancel maps to false and Ok to true, following the WPF bool?
        /// convention; any other result, such as the library's None, yields null, so callers that
        /// test result == true treat it like a cancel.
        /// </summary>
        public bool? ShowDialog(Window wnd = null)
        {
            CommonFileDialogResult Result;
            if (wnd == null)
                Result = base_dialog.ShowDialog();
            else
                Result = base_dialog.ShowDialog(wnd);

            switch (Result)
            {
                case CommonFileDialogResult.Cancel: return false;
                case CommonFileDialogResult.Ok: return true;
                default: return null;
            }
        }

        public override bool Equals(object obj)
        {
            return obj is OpenFileDialog dlg && base_dialog.Equals(dlg.base_dialog);
        }

        public override int GetHashCode()
        {
            return base_dialog.GetHashCode();
        }

        public override string ToString()
        {
            return base_dialog.ToString();
        }
    }
}
