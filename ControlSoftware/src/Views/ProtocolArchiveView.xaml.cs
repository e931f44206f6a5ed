using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für ProtocolArchiveView.xaml
    /// </summary>
    public partial class ProtocolArchiveView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from ProtocolArchiveView.xaml.
        /// </summary>
        public ProtocolArchiveView()
        {
            InitializeComponent();
        }
    }
}
