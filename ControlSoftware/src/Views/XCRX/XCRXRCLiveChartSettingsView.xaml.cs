/*
 * Loads the live chart settings XAML and lets its view model run its own load step whenever this
 * control's Loaded handler fires.
 */
using ControlSoftware.ViewModels.XCRX;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXRCLiveChartSettingsView.xaml
    /// </summary>
    public partial class XCRXRCLiveChartSettingsView : UserControl
    {
        public XCRXRCLiveChartSettingsView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Data contexts of other types are ignored, and OnLoaded can run more than once if
            // Loaded fires again.
            if (DataContext is XCRXRCLiveChartSettingsViewModel vm)
            {
                vm.OnLoaded();
            }
        }
    }
}
