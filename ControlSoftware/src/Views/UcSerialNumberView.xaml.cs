/*
 * Loads the serial number view's XAML-defined content on construction.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views {
	public partial class UcSerialNumberView : UserControl {
		public UcSerialNumberView() {
			InitializeComponent();
		}
	}
}
