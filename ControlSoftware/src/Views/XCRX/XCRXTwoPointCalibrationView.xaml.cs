/*
 * Code-behind for a WPF user control that only constructs the elements declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXTwoPointCalibrationView.xaml
    /// </summary>
    public partial class XCRXTwoPointCalibrationView : UserControl
    {
        public XCRXTwoPointCalibrationView()
        {
            // It sets no DataContext, so its bindings use one from XAML or from the parent.
            InitializeComponent();
        }
    }
}
