/*
 * Code-behind for a WPF user control whose only work is building the XAML content in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBOnePointCalibrationWizardView.xaml
    /// </summary>
    public partial class LCPBOnePointCalibrationWizardView : UserControl
    {
        /// <summary>
        /// It sets no DataContext, so its bindings depend on one set in XAML or inherited from the
        /// parent element.
        /// </summary>
        public LCPBOnePointCalibrationWizardView()
        {
            InitializeComponent();
        }
    }
}
