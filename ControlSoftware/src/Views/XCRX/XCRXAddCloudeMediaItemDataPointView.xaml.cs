/*
 * Loads the XAML-defined content for adding a cloud media item data point.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX {
	public partial class XCRXAddCloudeMediaItemDataPointView : UserControl {
		public XCRXAddCloudeMediaItemDataPointView() {
			InitializeComponent();
		}
	}
}
