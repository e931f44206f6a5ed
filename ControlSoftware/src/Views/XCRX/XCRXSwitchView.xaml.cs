/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXSwitchView.xaml
    /// </summary>
    public partial class XCRXSwitchView : UserControl
    {
        public XCRXSwitchView()
        {
            InitializeComponent();
        }
    }
}
