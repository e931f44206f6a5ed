/*
 * One setting: its default text, an optional user value and its state.
 */
namespace ControlSoftware.Helper.Settings;

public class SettingsModelItem
{
    public string DefaultValue { get; set; } = string.Empty;
    public string? Value { get; set; }

    public SettingsItemState SettingsItemState { get; set; }
}
