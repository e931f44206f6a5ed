/*
 * Code-behind for a WPF user control whose constructor only builds the content declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBTwoPointCalibrationWizardView.xaml
    /// </summary>
    public partial class LCPBTwoPointCalibrationWizardView : UserControl
    {
        public LCPBTwoPointCalibrationWizardView()
        {
            // Named elements from the markup exist only once this call has returned.
            InitializeComponent();
        }
    }
}
