/*
 * Contract for the settings store keyed by SettingsKey: the backing file path, a read-only item
 * map, typed getters, and per-key save and reset calls that return a view model for the item.
 */
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using ControlSoftware.ViewModels;

namespace ControlSoftware.Helper.Settings;

public interface ISettingsService
{
    string SettingsFilePath { get; }

    ReadOnlyDictionary<SettingsKey, SettingsModelItem> SettingsItems { get; }

    void ResetSettings();

    SettingsItemViewModel SaveSettings(SettingsKey key, string value);

    string GetStringValue(SettingsKey key);

    bool GetBoolValue(SettingsKey key);

    int GetIntValue(SettingsKey key);

    SettingsItemViewModel ResetSettings(SettingsKey key);
}
