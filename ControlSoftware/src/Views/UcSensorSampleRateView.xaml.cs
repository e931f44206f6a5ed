/*
 * Loads the sensor sample rate view's XAML-defined content on construction.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views {
	public partial class UcSensorSampleRateView : UserControl {
		public UcSensorSampleRateView() {
			InitializeComponent();
		}
	}
}
