/*
 * Holds one measurement item for display and shows or hides the capacitive and resistance values
 * according to the sensor type.
 */
using System.Windows;
using DevExpress.Mvvm;
using ControlSoftware.Models.XCRX;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXMeasurementValuesViewModel : ViewModelBase
    {
        // Properties /////////////////////////////////////////////////////////////////////////////////////////////////
        public XCRXMeasurementItem DataViewModel
        {
            get { return GetValue<XCRXMeasurementItem>(nameof(DataViewModel)); }
            set { SetValue(value, nameof(DataViewModel)); }
        }

        public Visibility CapacitiveVisibility
        {
            get { return GetValue<Visibility>(nameof(CapacitiveVisibility)); }
            set { SetValue(value, nameof(CapacitiveVisibility)); }
        }

        public Visibility ResistanceVisibility
        {
            get { return GetValue<Visibility>(nameof(ResistanceVisibility)); }
            set { SetValue(value, nameof(ResistanceVisibility)); }
        }

        // Konstruktoren ///////////////////////////////////////////////////////////////////////////////////////////////
        public XCRXMeasurementValuesViewModel()
        {
            // Both values are shown when no sensor type is given.
            CapacitiveVisibility = Visibility.Visible;
            ResistanceVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor. For QCRA and other types, both
        /// properties keep the default Visibility value, which is Visible.
        /// </summary>
        public XCRXMeasurementValuesViewModel(SensorType sensorType)
        {
            switch (sensorType)
            {
                case SensorType.QCRX:
                    CapacitiveVisibility = Visibility.Visible;
                    ResistanceVisibility = Visibility.Visible;
                    break;
                case SensorType.LCRX:
                    CapacitiveVisibility = Visibility.Visible;
                    // LCRX has no resistance value, so that part is collapsed.
                    ResistanceVisibility = Visibility.Collapsed;
                    break;
                case SensorType.QCRA:
                    break;
                default:
                    break;
            }
        }
    }
}
