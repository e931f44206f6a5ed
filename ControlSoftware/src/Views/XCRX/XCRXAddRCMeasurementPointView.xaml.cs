/*
 * Loads the XAML-defined content for adding an RC measurement point.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX {
	public partial class XCRXAddRCMeasurementPointView : UserControl {
		public XCRXAddRCMeasurementPointView()
		{
			InitializeComponent();
		}
	}
}
