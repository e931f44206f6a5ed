using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
	/// <summary>
	/// Interaction logic for QCRARCLiveChartLabJackSettingsView.xaml
	/// </summary>
	public partial class QCRARCLiveChartLabJackSettingsView : UserControl
	{
		public QCRARCLiveChartLabJackSettingsView()
		{
			// InitializeComponent loads the XAML; no state is set up in code.
			InitializeComponent();
		}
	}
}
