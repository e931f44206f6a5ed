using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from SettingsView.xaml.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
