/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBTwoPointCalibrationView.xaml
    /// </summary>
    public partial class LCPBTwoPointCalibrationView : UserControl
    {
        /// <summary>
        /// Without a DataContext set here, its bindings rely on XAML or on the parent element.
        /// </summary>
        public LCPBTwoPointCalibrationView()
        {
            InitializeComponent();
        }
    }
}
