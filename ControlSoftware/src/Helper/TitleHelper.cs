using System.Reflection;

namespace ControlSoftware.Helper
{
    public static class TitleHelper
    {
        public static string TitleGenerator()
        {
            string name = Assembly.GetExecutingAssembly()?.GetName().Name?.Replace("_", " ") ?? string.Empty;
            string version = Assembly.GetExecutingAssembly()?.GetName().Version?.ToString() ?? string.Empty;
            string title = name + " V" + version;
            if (AppMode.IsDevMode)
                title += " - GALLANIX INTERNAL VERSION";

            return title;
        }
    }
}
