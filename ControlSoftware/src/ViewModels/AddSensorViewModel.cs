/*
 * Backs the dialog for adding a sensor. It offers a fixed list of sensor models and the serial
 * numbers of the available sensor interfaces. The interface list is refreshed on construction and
 * whenever the view runs the mouse-down command. Picking a serial number enables the sensor type
 * choice, and the view then binds SensorList and SelectedSensor.
 */
using ControlSoftware.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static ControlSoftware.Helper.SensorInterfaceHelper;
using ControlSoftware.Models.XCRX;
using XCRXM = ControlSoftware.Models.XCRX;

namespace ControlSoftware.ViewModels
{
    public class AddSensorViewModel : ViewModelBase
    {
        public DelegateCommand PreviewMouseLeftButtonDownCommand { get; private set; }
        public ObservableCollection<string> SerialNumberList { get; private set; }
        public string? SelectedSensorInterfaceSerialNumber
        {
            get => GetValue<string?>();
            // SetValue runs this callback only when the value actually changes. A non-null serial
            // number turns EnableSensorType on, and nothing here turns it off again.
            set => SetValue(value, () => 
            { 
                if(value != null) EnableSensorType = true; 
                RaisePropertiesChanged(nameof(SelectedSensorInterfaceSerialNumber)); 
            });
        }
        /// <summary>
        /// Holds the serial numbers from the last SensorInterfaceHelper.UpdatePorts call and is
        /// replaced on every refresh.
        /// </summary>
        List<string> ports = [];
        public List<SensorItem> SensorList { get; }
        public SensorItem SelectedSensor { get; set; }
        public bool EnableSensorType
        {
            get => GetValue<bool>();
            set => SetValue(value, () => { RaisePropertiesChanged(nameof(EnableSensorType)); });
        }

        public AddSensorViewModel()
        {
            PreviewMouseLeftButtonDownCommand = new DelegateCommand(UpdatePorts);
            // Each entry wraps its own new sensor instance, and its display name is taken from
            // that instance's type name.
            SensorList =
            [
                new(new LCPBOneWire()),
                new(new LCPBTwoWire()),
                new(new XCRXM.QCRA()),
                new(new XCRXM.QCRB001D()),
                new(new XCRXM.LCRB001D()),
            ];
            UpdatePorts();
        }

        /// <summary>
        /// Builds a new collection instead of editing the old one and raises the notification by
        /// hand, because the private setter does not notify. If at least one port exists, the first
        /// one is preselected, which also enables the sensor type choice. If there are none, the
        /// previous selection stays.
        /// </summary>
        private void UpdatePorts()
        {
            ports = SensorInterfaceHelper.UpdatePorts();
            ObservableCollection<string> serialNumbers = [];

            foreach (var port in ports)
            {
                serialNumbers.Add(port);
            }

            SerialNumberList = serialNumbers;
            RaisePropertiesChanged(nameof(SerialNumberList));

            if (ports.Count > 0)
            {
                SelectedSensorInterfaceSerialNumber = ports[0];
            }
        }
    }

    public class SensorItem
    {
        /// <summary>
        /// Underscores in the type name become spaces, so a type named "A_B" is shown as "A B".
        /// </summary>
        public string Name => Sensor.GetType().Name.Replace("_", " ");

        public ISensor Sensor { get; }

        public SensorItem(ISensor sensor)
        {
            Sensor = sensor;
        }
    }
}
