/*
 * Code-behind for a WPF user control that loads its XAML layout and then supplies its own logging
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using ControlSoftware.ViewModels.LCPB;
using ControlSoftware.Models.LCPB;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBLoggingView.xaml
    /// </summary>
    public partial class LCPBLoggingView : UserControl
    {
        public LCPBLoggingView()
        {
            InitializeComponent();

            // This runs after the markup loads. A locally set DataContext overrides any inherited
            // one, so each view instance binds to a separate view model.
            DataContext = new LCPBLoggingViewModel<LCPBSensorMeasurementItem>();
        }
    }
}
