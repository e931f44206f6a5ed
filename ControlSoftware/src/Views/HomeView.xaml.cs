using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from HomeView.xaml.
        /// </summary>
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
