/*
 * Developer panel for switching a sensor interface's power on or off. The mouse-down command lists
 * the serial numbers of FTDI ports that are not open yet. Choosing one creates a SensorInterface
 * and enables the settings list, which holds every voltage/transmission pair. Choosing a setting
 * sets IsEnabled. On and Off each close the FTDI connection after their call and show any
 * exception in a message box.
 */
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using GALLANIX.Framework.Communication20.Interface;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ControlSoftware.ViewModels
{
    [POCOViewModel]
    public class DevViewModel : ViewModelBase
    {
        /// <summary>
        /// The service is looked up through GetService on every access rather than being cached.
        /// </summary>
        IMessageBoxService MessageBoxService { get { return this.GetService<IMessageBoxService>(); } }

        public DelegateCommand PreviewMouseLeftButtonDownCommand { get; private set; }

        public ObservableCollection<string>? SerialNumberList { get; private set; }

        public string? SelectedSensorInterfaceSerialNumber
        {
            get => GetValue<string?>();
            // Every new non-null serial number replaces sensorInterface with a fresh instance for
            // that port. The previous instance is not closed here.
            set => SetValue(value, () =>
            {
                if(value != null)
                {
                    InterfaceSettingsIsEnabled = true;
                    sensorInterface = new SensorInterface(value);
                }
         
                RaisePropertiesChanged(nameof(SelectedSensorInterfaceSerialNumber));
            });
        }

        public List<SensorInterfaceItem> InterfaceSettings { get; }

        public DevViewModel()
        {
            PreviewMouseLeftButtonDownCommand = new DelegateCommand(UpdatePorts);
            // Forms every combination of InterfaceVoltage and TransmissionType, grouped by
            // voltage. For example, 2 voltages and 3 transmission types give 6 items.
            InterfaceSettings = Enum.GetValues<InterfaceVoltage>()
                .SelectMany(voltage => Enum.GetValues<TransmissionType>().Select(transmissionType => new SensorInterfaceItem(voltage, transmissionType)))
                .ToList();
        }

        public bool InterfaceSettingsIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value, () => { RaisePropertiesChanged(nameof(InterfaceSettingsIsEnabled)); });
        }

        public SensorInterfaceItem? SelectedSensorInterfaceSettings
        {
            get => GetValue<SensorInterfaceItem?>();
            // A non-null setting sets IsEnabled. Clearing the setting does not reset it.
            set => SetValue(value, () => { if (value != null) IsEnabled = true; RaisePropertiesChanged(nameof(SelectedSensorInterfaceSettings)); });
        }

        public bool IsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value, () => { RaisePropertiesChanged(nameof(IsEnabled)); });
        }

        public ICommand On
        {
            // A new command object is created on every read. If sensorInterface is null, ?. skips
            // the whole call, arguments included. If an interface exists but no setting is chosen,
            // the null-forgiving access throws a NullReferenceException, which the catch below
            // shows to the user.
            get => new DelegateCommand(() =>
            {
                try
                {
                    sensorInterface?.PowerUp(SelectedSensorInterfaceSettings!.TransmissionType, SelectedSensorInterfaceSettings!.Voltage);
                    sensorInterface?.FtdiConnection.Close();
                }
                catch (Exception ex)
                {
                    MessageBoxService.ShowMessage(ex.Message ?? "", I18N.SensorVmMbCaptionError, MessageButton.OK, MessageIcon.Error);
                }                
            });
        }

        public ICommand Off
        {
            // Powers the interface down and closes the FTDI connection. As with On, a null
            // interface makes this do nothing.
            get => new DelegateCommand(() =>
            {
                try
                {
                    sensorInterface?.PowerDown();
                    sensorInterface?.FtdiConnection.Close();
                }
                catch (Exception ex)
                {
                    MessageBoxService.ShowMessage(ex.Message ?? "", I18N.SensorVmMbCaptionError, MessageButton.OK, MessageIcon.Error);
                }
            });
        }      

        /// <summary>
        /// Remains null until a serial number is selected.
        /// </summary>
        private GALLANIX.Framework.Communication20.Interface.SensorInterface? sensorInterface;

        /// <summary>
        /// Unlike AddSensorViewModel, this does not preselect a port.
        /// </summary>
        private void UpdatePorts()
        {
            // Fügen Sie die Seriennummern der Ports zur Listbox hinzu
            ObservableCollection<string> serialNumbers = [];

            var serialNumbersUnused = FtdiCommunication.GetPorts().Where(c => !c.IsOpen).Select(c => c.SerialNumber).ToList();

            foreach (var port in serialNumbersUnused)
            {
                serialNumbers.Add(port);
            }

            SerialNumberList = serialNumbers;
            RaisePropertiesChanged(nameof(SerialNumberList));
        }

        public class SensorInterfaceItem
        {
            public SensorInterfaceItem(InterfaceVoltage voltage, TransmissionType transmissionType)
            {               
                Voltage = voltage;
                TransmissionType = transmissionType;
            }

            /// <summary>
            /// Enum names are inserted as text, so voltage member X and transmission type Y are
            /// shown as "XV Y".
            /// </summary>
            public string Name => $"{Voltage}V {TransmissionType}";

            public InterfaceVoltage Voltage { get; }

            public TransmissionType TransmissionType { get; }
        }
    }
}
