/*
 * Shows the settings held by an ISettingsService as an editable list, and sends per-item reset and
 * save requests back to that service. The constructor that takes the service copies each service
 * item into a new SettingsItemViewModel and builds a PathViewModel for the settings file path.
 * Each command receives one row as its parameter and asks the service for a replacement item. When
 * the service returns one, the command puts it into the same slot of SettingsCollection.
 */
using ControlSoftware.Helper.Settings;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ControlSoftware.ViewModels;

public class SettingsViewModel : ViewModelBase
{

    #region Properties

    public ISettingsService SettingsService { get; set; }
    public PathViewModel PathViewModel
    {
        get { return GetValue<PathViewModel>(); }
        set { SetValue(value); }
    }

    public ObservableCollection<SettingsItemViewModel> SettingsCollection { get; set; } = [];

    #endregion

    public SettingsViewModel() : base()
    {
    }

    public SettingsViewModel(ISettingsService settingsService) : this()
    {
        ArgumentNullException.ThrowIfNull(settingsService);
        SettingsService = settingsService;

        ObservableCollection<SettingsItemViewModel> settingsCollection = [];
        // Each new row carries only the service item's Key and Value. The rows are gathered
        // locally and then assigned to SettingsCollection in one step.
        foreach (var item in SettingsService.SettingsItems.Select(c => new SettingsItemViewModel() { Key = c.Key, Value = c.Value }))
        {
            settingsCollection.Add(item);
        }

        this.SettingsCollection = settingsCollection;
        this.PathViewModel = new PathViewModel(true, SettingsService.SettingsFilePath);
    }

    public ICommand ResetSettings
    {
        get
        {
            // The parameter must be a SettingsItemViewModel, or the cast throws. A null result
            // from the service leaves the row unchanged.
            return new DelegateCommand<object>((s) =>
            {
                SettingsItemViewModel settingsItem = (SettingsItemViewModel)s;
                SettingsItemViewModel? resettedItem = SettingsService.ResetSettings(settingsItem.Key);

                if (resettedItem is not null)
                {
                    // IndexOf finds the row by the instance that was passed in, so the replacement
                    // lands in the same position. The row must still be in the collection at this
                    // point.
                    this.SettingsCollection[this.SettingsCollection.IndexOf(settingsItem)] = resettedItem;
                    RaisePropertiesChanged(nameof(this.SettingsCollection));
                }
            });
        }
    }

    public ICommand SaveSettings
    {
        get
        {
            return new DelegateCommand<object>((s) =>
            {
                SettingsItemViewModel settingsItem = (SettingsItemViewModel)s;

                // A null inner Value is sent to the service as an empty string.
                SettingsItemViewModel? savedItem = SettingsService.SaveSettings(settingsItem.Key, settingsItem.Value.Value ?? string.Empty);

                if (savedItem is not null)
                {
                    this.SettingsCollection[this.SettingsCollection.IndexOf(settingsItem)] = savedItem;
                    RaisePropertiesChanged(nameof(this.SettingsCollection));
                }
            });
        }
    }
}
