/*
 * Keys by which ISettingsService reads, saves and resets individual settings.
 */
namespace ControlSoftware.Helper.Settings;

public enum SettingsKey
{
    ViewModelLogPath,
    ViewModelLoggingMode,
    QCRACatFountainLabJack
}
