using System.Windows.Controls;

namespace ControlSoftware.Views
{
    /// <summary>
    /// Interaktionslogik für CheckBoxDialogView.xaml
    /// </summary>
    public partial class CheckBoxDialogView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup from CheckBoxDialogView.xaml.
        /// </summary>
        public CheckBoxDialogView()
        {
            InitializeComponent();
        }
    }
}
