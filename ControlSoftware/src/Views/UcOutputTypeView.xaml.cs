/*
 * Loads the output type view's XAML-defined content when the control is constructed.
 */
using System.Windows.Controls;

namespace ControlSoftware.Views
{
    public partial class UcOutputTypeView : UserControl
    {
        public UcOutputTypeView()
        {
            InitializeComponent();
        }
    }
}
