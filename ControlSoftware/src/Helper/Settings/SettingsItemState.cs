/*
 * Three states tracked for each settings item: Init, Default and Changed.
 */
namespace ControlSoftware.Helper.Settings;

public enum SettingsItemState
{
    Init,
    Default,
    Changed
}
