using System.Windows;
using ControlSoftware.Helper;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;

namespace ControlSoftware
{
    /// <summary>
    /// Interaktionslogik für App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Set before the theme and the main window are created, so everything built afterwards
            // sees the mode.
            AppMode.IsDevMode = e.Args.Contains("--dev");
            ThemeHelper.SetAppThemeByOs();

            // services for the view models whose views declare none
            ServiceContainer.Default.RegisterService(new DXMessageBoxService());
            ServiceContainer.Default.RegisterService(new DispatcherService());
            ServiceContainer.Default.RegisterService(new DialogService());
            ServiceContainer.Default.RegisterService(new SaveFileDialogService());
            ServiceContainer.Default.RegisterService(new OpenFileDialogService());
            ServiceContainer.Default.RegisterService(new FolderBrowserDialogService());

            // Created after the services are registered, so view models under this window find
            // them in ServiceContainer.Default.
            new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Settings are persisted here, so they are saved only when the application exits
            // normally.
            Settings.Default.Save();
            base.OnExit(e);
        }
    }
}
