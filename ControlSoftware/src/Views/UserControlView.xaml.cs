/*
 * Builds a user control whose only code-behind work is loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ControlSoftware.Views {
    public partial class UserControlView : UserControl  { 
        public UserControlView() {
            InitializeComponent();
        }
    }
}
