using DevExpress.Xpf.Charts;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
	/// <summary>
	/// Interaction logic for QCRACatFountainV2View.xaml
	/// </summary>
	public partial class QCRACatFountainV2View : UserControl
	{
		public QCRACatFountainV2View()
		{
			// InitializeComponent builds the view from the XAML; nothing else is set up here.
			InitializeComponent();
		}
	}
}
