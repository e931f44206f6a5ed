using System.Windows;
using ControlSoftware.Helper;
using ControlSoftware.ViewModels;
using DevExpress.Mvvm;

namespace ControlSoftware
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Title = TitleHelper.TitleGenerator();
            var viewModel = new MainViewModel();
            DataContext = viewModel;
            // Runs once the window is loaded: the view model's LoadedCommand first, then
            // navigation to HomeView.
            Loaded += (s, e) =>
            {
                viewModel.LoadedCommand.Execute(null);
                navigationService.Navigate("HomeView");
            };
        }
    }
}
