/*
 * Hosts the logging UI and, once its XAML is loaded, creates its own view model typed to sensor
 * measurement items instead of relying on an inherited data context.
 */
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.XCRX;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXLoggingView.xaml
    /// </summary>
    public partial class XCRXLoggingView : UserControl
    {

        public XCRXLoggingView()
        {
            InitializeComponent();
            DataContext = new XCRXLoggingViewModel<XCRXSensorMeasurementItem>();
        }

    }
}
