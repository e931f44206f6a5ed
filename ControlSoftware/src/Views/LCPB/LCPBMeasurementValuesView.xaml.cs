/*
 * Code-behind for a WPF user control; the constructor only builds the XAML content and adds no
 * logic of its own.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.LCPB
{
    /// <summary>
    /// Interaktionslogik für LCPBMeasurementValuesView.xaml
    /// </summary>
    public partial class LCPBMeasurementValuesView : UserControl
    {

        public LCPBMeasurementValuesView()
        {
            InitializeComponent();
        }

    }
}
