/*
 * Loads the update view's XAML-defined content when the control is constructed.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views {
		public partial class UcUpdateView : UserControl {
				public UcUpdateView() {
						InitializeComponent();
				}
		}
}
