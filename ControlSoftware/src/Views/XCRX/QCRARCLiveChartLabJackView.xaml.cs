/*
 * Loads the LabJack live chart view's XAML-defined content when the control is constructed.
 */
using ControlSoftware.ViewModels;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX {
	/// <summary>
	/// Interaction logic for QCRARCLiveChartLabJackView.xaml
	/// </summary>
	public partial class QCRARCLiveChartLabJackView : UserControl {
		public QCRARCLiveChartLabJackView() {
			InitializeComponent();
		}
	}
}
