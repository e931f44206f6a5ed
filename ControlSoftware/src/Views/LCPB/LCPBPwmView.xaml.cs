/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBPwmView.xaml
    /// </summary>
    public partial class LCPBPwmView : UserControl
    {
        /// <summary>
        /// No DataContext is assigned here, so bindings resolve through XAML or inheritance.
        /// </summary>
        public LCPBPwmView()
        {
            InitializeComponent();
        }
    }
}
