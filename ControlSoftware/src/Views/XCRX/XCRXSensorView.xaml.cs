/*
 * Code-behind for a WPF user control that only builds its XAML content; the imported view model
 * namespaces are not used here.
 */
using System.Windows;
using System.Windows.Controls;
using ControlSoftware.ViewModels;
using ControlSoftware.ViewModels.XCRX;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXSensorView.xaml
    /// </summary>
    public partial class XCRXSensorView : UserControl
    {
        public XCRXSensorView()
        {
            // Bindings rely on a DataContext from XAML or inherited from the parent element.
            InitializeComponent();
        }
    }
}
