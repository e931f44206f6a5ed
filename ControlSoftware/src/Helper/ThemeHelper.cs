/*
 * Reads the per-user Windows app theme from the registry and applies the matching DevExpress theme
 * name, Win11Light for Light and Win11Dark for Dark.
 */
using DevExpress.Xpf.Core;
using Microsoft.Win32;

namespace ControlSoftware.Helper
{
    public static class ThemeHelper
    {
        public enum Theme
        {
            Light,
            Dark
        }

        private const string dark = "Win11Dark";

        private const string light = "Win11Light";

        public static Theme GetOsTheme()
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize");

            // If the registry key is absent, the result is Light.
            if (key is null)
                return Theme.Light;

            object? registryValueObject = key?.GetValue("AppsUseLightTheme");
            // A missing or non-integer value counts as 0, which selects Dark; any positive value
            // selects Light.
            int registryValue = registryValueObject is int ? (int)registryValueObject : 0;

            return registryValue > 0 ? Theme.Light : Theme.Dark;
        }

        public static void SetAppThemeByOs()
        {
            SetAppTheme(GetOsTheme());
        }

        public static void SetAppTheme(Theme theme)
        {
            ApplicationThemeHelper.ApplicationThemeName = theme == Theme.Light ? light : dark;
            ApplicationThemeHelper.UpdateApplicationThemeName();
        }

        public static Theme GetAppTheme()
        {
            // Any theme name other than the light one, including one set elsewhere, reports Dark.
            if (ApplicationThemeHelper.ApplicationThemeName == light)
                return Theme.Light;
            else
                return Theme.Dark;
        }
    }
}
