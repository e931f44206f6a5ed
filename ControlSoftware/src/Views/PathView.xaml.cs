using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für PathView.xaml
    /// </summary>
    public partial class PathView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from PathView.xaml.
        /// </summary>
        public PathView()
        {
            InitializeComponent();
        }
    }
}
