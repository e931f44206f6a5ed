using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute is needed for the shell to open the URI with its default handler.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            // Marking the event handled stops WPF from also navigating to the link itself.
            e.Handled = true;
        }
    }
}
