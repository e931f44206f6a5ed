using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für DevView.xaml
    /// </summary>
    public partial class DevView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from DevView.xaml.
        /// </summary>
        public DevView()
        {
            InitializeComponent();
        }
    }
}
