/*
 * Code-behind for a WPF user control whose layout and bindings come wholly from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXSensorSettingsView.xaml
    /// </summary>
    public partial class XCRXSensorSettingsView : UserControl
    {
        public XCRXSensorSettingsView()
        {
            InitializeComponent();
        }
    }
}
