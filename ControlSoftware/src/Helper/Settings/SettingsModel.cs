/*
 * Container of settings entries keyed by SettingsKey, serialized whole as JSON.
 */
namespace ControlSoftware.Helper.Settings;

public class SettingsModel
{
    public Dictionary<SettingsKey, SettingsModelItem> SettingsItems { get; set; } = [];
}
