/*
 * Shows the archive of logged sensor runs in a grid, newest first. The settings service supplies
 * the archive folder. When the folder is changed through the embedded path view model, the new
 * folder is stored and the list is rebuilt. Commands delete the whole archive, prune empty logs
 * and remove single entries. A double-click passes a run on through OnSensorClicked, but only when
 * all of its files exist. While the detail pane is visible, selecting a row loads that run's three
 * JSON files as text. Failures are shown through the message box service instead of propagating.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models.Helper;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;

namespace ControlSoftware.ViewModels
{
    public class ProtocolArchiveViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by the constructor that takes it; the parameterless constructor leaves it null.
        /// </summary>
        ISettingsService settingsService;
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();

        public PathViewModel PathViewModel
        {
            get => GetValue<PathViewModel>();
            set => SetValue(value);
        }

        public ObservableCollection<SensorViewModelLoggingFileResult> DataSource
        {
            get => GetValue<ObservableCollection<SensorViewModelLoggingFileResult>>();
            set => SetValue(value);
        }

        public string SensorJson
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string ChartJson
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        
        public string DatarecorderJson
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public Visibility DetailVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }

        public event EventHandler<SensorViewModelLoggingFileResult> OnSensorClicked;

        public ProtocolArchiveViewModel()
        {
            // The detail pane starts collapsed, so SelectedItemChangedCommand reads no files until
            // it is made visible.
            DetailVisibility = Visibility.Collapsed;
            // Starts as an empty collection, so the bindings and the in-place Clear and Remove
            // calls have a list before any load.
            DataSource = [];
        }
        public ProtocolArchiveViewModel(ISettingsService settingsService) : this()
        {
            this.settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            // The stored folder seeds an editable path view (false means not read-only, so the
            // browse button is visible).
            string path = SensorViewModelLoggingHelperStatic.GetPath(settingsService);
            PathViewModel = new PathViewModel(false, path);
            PathViewModel.OnPathChanged += (s, e) =>
            {
                // The new folder is stored first, and the list is then rebuilt through the
                // settings service.
                SensorViewModelLoggingHelperStatic.SetPath(settingsService, e);
                UpdateDataSource();
            };
            UpdateDataSource();
        }

        private void UpdateDataSource()
        {
            try
            {
                // The whole collection is replaced and sorted by descending TimeStamp. If the load
                // throws, the previous list stays and the message is shown.
                DataSource = new ObservableCollection<SensorViewModelLoggingFileResult>(
                    SensorViewModelLoggingHelperStatic.GetArchiveData(settingsService)
                        .OrderByDescending(c => c.TimeStamp)
                        .ToList()
                );
            }
            catch (Exception ex)
            {
                OpenErrorMessageBox(ex.Message);
            }
        }

        private void OpenErrorMessageBox(string message)
        {
            // Every error shown through this helper uses the clear-archive caption, whatever
            // operation failed.
            MessageBoxService.ShowMessage(message, I18N.ProtocolArchiveClearArchive, MessageButton.OK, MessageIcon.Error);
        }

        [Command]
        public void RowDoubleClick(object args)
        {
            // Any argument that is not an archive entry is ignored without feedback.
            if (args is SensorViewModelLoggingFileResult c)
            {
                var result = SensorViewModelLoggingHelperStatic.AreAllFilesPresent(c);
                if (result.AllFilesPresent)
                {
                    OnSensorClicked?.Invoke(this, c);
                }
                else
                {
                    // The missing file names go into the localized message, one per line
                    // (CRLF-separated).
                    MessageBoxService.ShowMessage(string.Format(I18N.ProtocolArchiveFileMissingMessage, string.Join("\r\n", result.MissedFilesNames)), "Error", MessageButton.OK, MessageIcon.Error);
                }
            }
        }

        public ICommand ClearArchive => new DelegateCommand(() =>
        {
            try
            {
                // Only a Yes answer deletes. The grid is cleared in place after the helper
                // returns, so a throwing helper leaves the list as it was.
                if (MessageBoxService.ShowMessage(I18N.ProtocolArchiveClearArchiveMessage, I18N.ProtocolArchiveClearArchive, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes)
                {
                    SensorViewModelLoggingHelperStatic.ClearArchive(settingsService);
                    DataSource.Clear();
                }
            }
            catch (Exception ex)
            {
                OpenErrorMessageBox(ex.Message);
            }
        });
        public ICommand ClearEmpty => new DelegateCommand(() =>
        {
            try
            {
                if (MessageBoxService.ShowMessage(I18N.ProtocolArchiveClearEmptyMessage, I18N.ProtocolArchiveClearArchive, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes)
                {
                    // The helper receives a snapshot list of the current entries. The entries it
                    // returns become the new collection, sorted newest first again.
                    DataSource = new ObservableCollection<SensorViewModelLoggingFileResult>(
                        SensorViewModelLoggingHelperStatic.ClearEmptyLogs(settingsService, DataSource.ToList())
                            .OrderByDescending(c => c.TimeStamp)
                            .ToList()
                    );
                }
            }
            catch (Exception ex)
            {
                OpenErrorMessageBox(ex.Message);
            }
        });

        [Command]
        public void SelectedItemChangedCommand(object args)
        {
            try
            {
                // Files load only when the pane is visible and the grid's selected item is an
                // archive entry; otherwise the previous JSON texts stay.
                if (DetailVisibility == Visibility.Visible)
                {
                    if (args is GridControl g)
                    {
                        if (g.SelectedItem is SensorViewModelLoggingFileResult item)
                        {
                            // The reads run in order, so a failure on a later file leaves the
                            // earlier properties already holding the new run's text.
                            SensorJson = File.ReadAllText(item.VmFileName);
                            ChartJson = File.ReadAllText(item.ChartFileName);
                            DatarecorderJson = File.ReadAllText(item.LogFileName);
                            RaisePropertiesChanged(nameof(SensorJson), nameof(ChartJson), nameof(DatarecorderJson));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorMessageBox(ex.Message);
            }
        }

        [Command]
        public void RemoveItem(object args)
        {
            try
            {
                if (args is SensorViewModelLoggingFileResult item)
                {
                    // The entry is removed from storage first; it leaves the grid only if that
                    // call returns without an exception.
                    SensorViewModelLoggingHelperStatic.RemoveArchiveItem(settingsService, item);
                    DataSource.Remove(item);
                }
                // A notification is raised even when the argument was not an entry.
                RaisePropertiesChanged(nameof(DataSource));
            }
            catch (Exception ex)
            {
                OpenErrorMessageBox(ex.Message);
            }
        }

    }
}
