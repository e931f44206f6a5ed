/*
 * Loads the level view's XAML-defined content when the control is constructed.
 */
using System.Windows;
using System.Windows.Controls;


namespace ControlSoftware.Views {
		public partial class UcLevelView : UserControl {
				public UcLevelView() {
						InitializeComponent();
				}
		}
}
