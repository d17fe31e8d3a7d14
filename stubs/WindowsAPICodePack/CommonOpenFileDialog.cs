/*
 * Stand-in for the Windows API Code Pack's CommonOpenFileDialog (no registry here serves that
 * library). It holds only the members that BELVAVIO.CommonLib.Private.OpenFileDialog calls.
 * ShowDialog hands on to the WPF dialogs of .NET: Microsoft.Win32.OpenFolderDialog when
 * IsFolderPicker is set, else Microsoft.Win32.OpenFileDialog, copying the options those dialogs
 * have and reading back what the user picked. Custom dialog controls are not shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary> A shell item, known here by its file-system path. </summary>
    public class ShellObject
    {
        public ShellObject(string parsingName) { ParsingName = parsingName; }

        public string ParsingName { get; }
    }

    /// <summary> A folder or other shell item that holds items. </summary>
    public class ShellContainer : ShellObject
    {
        public ShellContainer(string parsingName) : base(parsingName) { }
    }
}

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl : DialogControl { }

    public class CommonFileDialogControlCollection<T> : Collection<T> where T : DialogControl { }
}

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public abstract class DialogControl { }

    /// <summary> Filters of the dialog; the WPF dialogs behind this stand-in are shown without them. </summary>
    public class CommonFileDialogFilterCollection { }

    public enum CommonFileDialogResult { None, Ok, Cancel }

    public enum FileDialogAddPlaceLocation { Bottom, Top }

    public class CommonOpenFileDialog : IDisposable
    {
        private readonly List<FileDialogCustomPlace> places = new List<FileDialogCustomPlace>();
        private string[] fileNames = new string[0];
        private bool isShowing;

        public bool AddToMostRecentlyUsedList { get; set; } = true;
        /// <summary>
        /// AllowNonFileSystemItems and AllowPropertyEditing are stored but never passed to the
        /// dialog in this stub. In the Code Pack they set options of the shell dialog.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }
        public bool AllowPropertyEditing { get; set; }
        public CommonFileDialogControlCollection<CommonFileDialogControl> Controls { get; } = new CommonFileDialogControlCollection<CommonFileDialogControl>();
        public Guid CookieIdentifier { get; set; }
        public string DefaultDirectory { get; set; }
        public ShellContainer DefaultDirectoryShellContainer { get; set; }
        public string DefaultExtension { get; set; }
        public string DefaultFileName { get; set; }
        public bool EnsureFileExists { get; set; } = true;
        public bool EnsurePathExists { get; set; } = true;
        public bool EnsureReadOnly { get; set; }
        public bool EnsureValidNames { get; set; } = true;
        public CommonFileDialogFilterCollection Filters { get; } = new CommonFileDialogFilterCollection();
        public string InitialDirectory { get; set; }
        public ShellContainer InitialDirectoryShellContainer { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public bool NavigateToShortcut { get; set; } = true;
        public bool RestoreDirectory { get; set; }
        public int SelectedFileTypeIndex { get; private set; }
        public bool ShowHiddenItems { get; set; }
        public bool ShowPlacesList { get; set; } = true;
        public string Title { get; set; }

        public string FileName
        {
            get { return fileNames.FirstOrDefault(); }
        }

        public IEnumerable<string> FileNames
        {
            get { return fileNames; }
        }

        public ShellObject FileAsShellObject
        {
            get { return FileName == null ? null : new ShellObject(FileName); }
        }

        public ICollection<ShellObject> FilesAsShellObject
        {
            get { return fileNames.Select(f => new ShellObject(f)).ToList(); }
        }

        public void AddPlace(ShellContainer place, FileDialogAddPlaceLocation location)
        {
            AddPlace(place.ParsingName, location);
        }

        public void AddPlace(string path, FileDialogAddPlaceLocation location)
        {
            places.Insert(location == FileDialogAddPlaceLocation.Top ? 0 : places.Count, new FileDialogCustomPlace(path));
        }

        /// <summary> Changes to Controls are allowed while the dialog is not on screen. </summary>
        public bool IsCollectionChangeAllowed()
        {
            return !isShowing;
        }

        public bool IsControlPropertyChangeAllowed(string propertyName, DialogControl control)
        {
            return !isShowing;
        }

        /// <summary> The WPF dialogs host no custom controls, so none can be applied. </summary>
        public void ApplyCollectionChanged()
        {
            // In the Code Pack, controls added to Controls appear inside the dialog. This stub
            // throws NotSupportedException as soon as any control is present.
            if (Controls.Count > 0)
                throw new NotSupportedException("This dialog shows no custom controls.");
        }

        public void ApplyControlPropertyChange(string propertyName, DialogControl control)
        {
            if (Controls.Contains(control as CommonFileDialogControl))
                throw new NotSupportedException("This dialog shows no custom controls.");
        }

        public void ResetUserSelections()
        {
            fileNames = new string[0];
            SelectedFileTypeIndex = 0;
        }

        public void Dispose()
        {
            ResetUserSelections();
            places.Clear();
        }

        public CommonFileDialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            CommonItemDialog dialog;
            if (IsFolderPicker)
            {
                dialog = new OpenFolderDialog { Multiselect = Multiselect, FolderName = DefaultFileName ?? "" };
            }
            else
            {
                dialog = new OpenFileDialog
                {
                    Multiselect = Multiselect,
                    FileName = DefaultFileName ?? "",
                    DefaultExt = DefaultExtension ?? "",
                    CheckFileExists = EnsureFileExists,
                    CheckPathExists = EnsurePathExists,
                    ReadOnlyChecked = EnsureReadOnly,
                    RestoreDirectory = RestoreDirectory,
                };
            }
            dialog.Title = Title;
            dialog.InitialDirectory = InitialDirectory ?? InitialDirectoryShellContainer?.ParsingName;
            dialog.DefaultDirectory = DefaultDirectory ?? DefaultDirectoryShellContainer?.ParsingName;
            dialog.AddToRecent = AddToMostRecentlyUsedList;
            dialog.DereferenceLinks = NavigateToShortcut;
            dialog.ShowHiddenItems = ShowHiddenItems;
            dialog.ValidateNames = EnsureValidNames;
            if (CookieIdentifier != Guid.Empty)
                dialog.ClientGuid = CookieIdentifier;
            if (ShowPlacesList)
                dialog.CustomPlaces = places.ToList();

            isShowing = true;
            bool? result;
            try
            {
                result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
            finally
            {
                isShowing = false;
            }
            if (result != true)
                return CommonFileDialogResult.Cancel;

            var fileDialog = dialog as OpenFileDialog;
            fileNames = fileDialog != null ? fileDialog.FileNames : ((OpenFolderDialog)dialog).FolderNames;
            SelectedFileTypeIndex = fileDialog != null ? fileDialog.FilterIndex : 0;
            return CommonFileDialogResult.Ok;
        }
    }
}
