/*
 * Pairs a settings key with its value model, which defaults to a fresh instance.
 */
using ControlSoftware.Helper.Settings;

namespace ControlSoftware.ViewModels
{
    public class SettingsItemViewModel
    {
        public SettingsKey Key { get; set; }

        public SettingsModelItem Value { get; set; } = new();
    }
}
