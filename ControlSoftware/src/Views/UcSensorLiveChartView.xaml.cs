/*
 * Loads the sensor live chart view's XAML-defined content on construction.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views
{
	public partial class UcSensorLiveChartView : UserControl
	{
		public UcSensorLiveChartView()
		{
			InitializeComponent();
		}
	}
}
