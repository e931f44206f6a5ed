/*
 * Code-behind for a WPF user control whose constructor only builds its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXSwitchesView.xaml
    /// </summary>
    public partial class XCRXSwitchesView : UserControl
    {
        public XCRXSwitchesView()
        {
            InitializeComponent();
        }
    }
}
