/*
 * Code-behind for the media information view that only loads its XAML; it sets no data context and
 * handles no events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ControlSoftware.Views.XCRX
{
    /// <summary>
    /// Interaktionslogik für XCRXRCCloudeMediaInformationView.xaml
    /// </summary>
    public partial class XCRXRCCloudeMediaInformationView : UserControl
    {
        public XCRXRCCloudeMediaInformationView()
        {
            InitializeComponent();
        }
    }
}
