/*
 * Code-behind for a WPF user control that only builds its XAML content and sets no DataContext of
 * its own.
 */
using ControlSoftware.ViewModels.LCPB;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBSensorView.xaml
    /// </summary>
    public partial class LCPBSensorView : UserControl
    {
        public LCPBSensorView()
        {
            InitializeComponent();
        }
    }
}
