/*
 * Backs a developer settings panel for one connected sensor. For sensors that implement ILCPBBase,
 * it builds a serial number editor and factory and customer calibration views, and re-raises their
 * change events as SensorDataChanged. Other sensors get an empty, hidden serial number editor.
 * LoadSensorData fetches the sensor's data as a list of strings and, for ILCPBBase sensors,
 * reloads both calibration sets; any failure is shown in a message box. Chart averaging options
 * are also held here, and EnableChartAVGChanged is raised whenever the averaging flag is assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Properties;
using ControlSoftware.ViewModels.LCPB;
using DevExpress.Mvvm;

namespace ControlSoftware.ViewModels
{
    public class SensorDevSettingsViewModel : ViewModelBase
    {
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
        private IDialogService DialogService => GetService<IDialogService>();
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();

        public bool IsDevEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public List<string> DevSensorData
        {
            get => GetValue<List<string>>();
            set => SetValue(value);
        }

        public bool DisableCharts
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool DisableDataRecorder
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public Visibility UcSerialNumberViewVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }

        public UcSerialNumberViewModel UcSerialNumberViewModel
        {
            get => GetValue<UcSerialNumberViewModel>();
            set => SetValue(value);
        }

        public bool EnableChartAVG
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // Raised after the value is stored, on every assignment, including one that does
                // not change the value.
                EnableChartAVGChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int WindowSize
        {
            get => GetValue<int>();
            set => SetValue(value);
        }
        public LCPBCalibrationDataViewModel FactoryCalibrationValues
        {
            get => GetValue<LCPBCalibrationDataViewModel>();
            set => SetValue(value);
        }

        public LCPBCalibrationDataViewModel CustomCalibrationValues
        {
            get => GetValue<LCPBCalibrationDataViewModel>();
            set => SetValue(value);
        }

        private readonly IConnect _sensor;
        public event EventHandler SensorDataChanged;
        public event EventHandler EnableChartAVGChanged;

        public SensorDevSettingsViewModel()
        {
            IsDevEnabled = true;
            UcSerialNumberViewVisibility = Visibility.Collapsed;
            EnableChartAVG = false;
            // These defaults also apply to the sensor constructor, which chains to this one.
            WindowSize = 5;
        }

        public SensorDevSettingsViewModel(IConnect sensor) : this()
        {
            _sensor = sensor;
            // Only ILCPBBase sensors get working serial number and calibration editors. For other
            // sensors, both calibration properties stay null.
            if (sensor is ILCPBBase lcpbBase)
            {
                UcSerialNumberViewModel = new UcSerialNumberViewModel(lcpbBase);
                // Changes in any of the three sub-editors are reported through the single
                // SensorDataChanged event.
                UcSerialNumberViewModel.SerialNumberChanged += (s, e) =>
                {
                    SensorDataChanged?.Invoke(this, EventArgs.Empty);
                };
                UcSerialNumberViewVisibility = Visibility.Visible;

                FactoryCalibrationValues = new LCPBCalibrationDataViewModel(CalibrationType.Factory, lcpbBase, true);
                FactoryCalibrationValues.CalibrationDataChanged += (s, e) =>
                {
                    SensorDataChanged?.Invoke(this, EventArgs.Empty);
                };
                CustomCalibrationValues = new LCPBCalibrationDataViewModel(CalibrationType.Customer, lcpbBase, true);
                CustomCalibrationValues.CalibrationDataChanged += (s, e) =>
                {
                    SensorDataChanged?.Invoke(this, EventArgs.Empty);
                };

                RaisePropertiesChanged(
                    nameof(UcSerialNumberViewModel),
                    nameof(UcSerialNumberViewVisibility),
                    nameof(FactoryCalibrationValues),
                    nameof(CustomCalibrationValues)
                );
            }
            else
            {
                // A parameterless editor is still assigned, so the binding has an object even
                // while the view is collapsed.
                UcSerialNumberViewModel = new UcSerialNumberViewModel();
                UcSerialNumberViewVisibility = Visibility.Collapsed;

                RaisePropertiesChanged(
                    nameof(UcSerialNumberViewModel),
                    nameof(UcSerialNumberViewVisibility)
                );
            }
        }

        public ICommand LoadSensorData => new AsyncCommand(async () =>
        {
            try
            {
                // When the parameterless constructor was used, there is no sensor and loading is
                // skipped without an error.
                if (_sensor != null)
                {
                    DevSensorData = await _sensor.LoadSensorDataAsync();
                    RaisePropertiesChanged(
                        nameof(DevSensorData)
                    );
                }
                // This is the same type test the constructor uses to create both calibration
                // views, so they are non-null here. They are reloaded one after the other.
                if (_sensor is ILCPBBase)
                {
                    await FactoryCalibrationValues.ReloadCalibrationDataAsync();
                    await CustomCalibrationValues.ReloadCalibrationDataAsync();

                    RaisePropertiesChanged(
                        nameof(DevSensorData),
                        nameof(FactoryCalibrationValues),
                        nameof(CustomCalibrationValues)
                    );
                }

            }
            catch (Exception ex)
            {
                // Any exception from loading or reloading ends here, and results already assigned
                // before the failure are kept.
                MessageBoxService.ShowMessage(ex.Message ?? "",
                    I18N.SensorVmMbCaptionError, MessageButton.OK, MessageIcon.Error);
            }
        });
    }
}
