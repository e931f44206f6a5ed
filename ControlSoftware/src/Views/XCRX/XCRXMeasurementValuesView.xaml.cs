/*
 * Code-behind for the measurement values view that only loads its XAML; it sets no data context
 * and handles no events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXMeasuremntValuesView.xaml
    /// </summary>
    public partial class XCRXMeasurementValuesView : UserControl
    {
        

        public XCRXMeasurementValuesView()
        {
            InitializeComponent();
        }

        
    }
}
