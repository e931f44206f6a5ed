/*
 * Code-behind for a WPF user control that only constructs its XAML-defined elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für UcPwmLimitView.xaml
    /// </summary>
    public partial class UcPwmLimitView : UserControl
    {
        /// <summary>
        /// Bindings resolve against a DataContext from XAML or the parent, since none is set here.
        /// </summary>
        public UcPwmLimitView()
        {
            InitializeComponent();
        }
    }
}
