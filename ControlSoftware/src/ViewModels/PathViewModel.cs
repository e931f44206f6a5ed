/*
 * Lets the user see and choose a folder path. The ChangePath command opens the folder browser
 * service, stores the chosen folder in Path and passes it to OnPathChanged subscribers. In
 * read-only mode the browse button is collapsed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace ControlSoftware.ViewModels
{
    public class PathViewModel : ViewModelBase
    {
        public IFolderBrowserDialogService FolderBrowserDialogService => GetService<IFolderBrowserDialogService>();
        public string Path
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public bool IsReadOnly
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public Visibility BtnVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }

        public event EventHandler<string> OnPathChanged;

        public PathViewModel()
        {
        }

        public PathViewModel(bool isReadOnly, string path) : this()
        {
            IsReadOnly = isReadOnly;
            Path = path;
            // The browse button shows only when the path is editable.
            BtnVisibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// A new command is built on each read of this property. A cancelled dialog changes nothing
        /// and raises no event.
        /// </summary>
        public ICommand ChangePath => new DelegateCommand(() =>
        {
            if (FolderBrowserDialogService.ShowDialog())
            {
                Path = FolderBrowserDialogService.ResultPath;
                OnPathChanged?.Invoke(this, Path);
            }
        });
    }
}
