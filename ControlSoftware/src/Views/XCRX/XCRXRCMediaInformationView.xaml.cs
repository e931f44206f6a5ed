/*
 * Code-behind for a WPF user control; the constructor only loads the content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXRCMediaInformationView.xaml
    /// </summary>
    public partial class XCRXRCMediaInformationView : UserControl
    {
        public XCRXRCMediaInformationView()
        {
            // Creates the markup's elements; no DataContext or logic is added here.
            InitializeComponent();
        }
    }
}
