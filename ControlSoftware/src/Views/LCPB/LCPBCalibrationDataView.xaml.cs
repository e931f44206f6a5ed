/*
 * Code-behind for a WPF user control whose layout and bindings come entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBCalibrationDataView.xaml
    /// </summary>
    public partial class LCPBCalibrationDataView : UserControl
    {
        public LCPBCalibrationDataView()
        {
            InitializeComponent();
        }
    }
}
