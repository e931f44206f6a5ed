/*
 * Loads the sensor data view's XAML-defined content when the control is constructed.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views {
	public partial class UcSensorDataView : UserControl {
		public UcSensorDataView() {
			InitializeComponent();
		}
	}
}
