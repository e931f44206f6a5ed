using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für AddSensorView.xaml
    /// </summary>
    public partial class AddSensorView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from AddSensorView.xaml.
        /// </summary>
        public AddSensorView()
        {
            InitializeComponent();
        }
    }
}
