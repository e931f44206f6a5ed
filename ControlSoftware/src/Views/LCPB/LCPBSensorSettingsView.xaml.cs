/*
 * Code-behind for a WPF user control; all layout and behaviour live in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaction logic for LCPBSensorSettingsView.xaml
    /// </summary>
    public partial class LCPBSensorSettingsView : UserControl
    {
        public LCPBSensorSettingsView()
        {
            // Creates the elements declared in the markup and wires their named fields.
            InitializeComponent();
        }
    }
}
