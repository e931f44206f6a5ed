/*
 * Code-behind for a WPF user control that only constructs the elements declared in its XAML.
 */
using DevExpress.Xpf.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBPwmCalibrationView.xaml
    /// </summary>
    public partial class LCPBPwmCalibrationView : UserControl
    {
        public LCPBPwmCalibrationView()
        {
            // Named elements from the markup are null until this generated method has run.
            InitializeComponent();
        }
    }
}
