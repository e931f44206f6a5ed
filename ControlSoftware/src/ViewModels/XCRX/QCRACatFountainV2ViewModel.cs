/*
 * Compares live resistance and capacitance readings of one sensor with a calibration point widened
 * by hysteresis windows, shows one of two Brunnen symbols and drives two LabJack digital outputs
 * to match. UpdateChartData stores each reading and lets SetBrunnen and SetLinearValues refresh
 * the view on the dispatcher thread. The calibration point comes from AddActualValuesCommand, the
 * spin edits or a JSON import. CalculateHysteresisValues turns that point into clamped windows,
 * which feed both the gauge markers and the in-window test. CheckSettings takes the pin names from
 * a settings string, and the pins are configured when the LabJack button's Started handler
 * connects a device.
 */
using ControlSoftware.Helper;
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Gauges;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using gallanix.tools.devices.labjack;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ControlSoftware.ViewModels.XCRX
{
    public class QCRACatFountainV2ViewModel : ViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// The sensor that supplies name, type and versions. Only the two-argument constructor sets
        /// it, and both import and save read it.
        /// </summary>
        readonly IXCRX_Base sensor;
        private double measurementValue;
        private float percentage;
        /// <summary>
        /// Holds the latest reading passed to UpdateChartData. It is null until the first reading
        /// arrives, and while it is null SetBrunnen, SetLinearValues and AddActualValuesCommand
        /// change nothing.
        /// </summary>
        private XCRXSensorMeasurementItem? currentMeasurementValue = null;
        private LabJackHelper labJackHelper = new LabJackHelper();
        /// <summary>
        /// Becomes true once a calibration point exists, whether captured, typed into
        /// spinRes/spinCap or imported. While it is false, SetBrunnen leaves the symbols and the
        /// outputs untouched.
        /// </summary>
        private bool actualValuesSet = false;
        private ISettingsService? settingsService;
        private bool disposed = false;
        /// <summary>
        /// Pins parsed by CheckSettings. LabJackT4.DIO._None means no pin is mapped, and SetDio
        /// then skips it.
        /// </summary>
        private LabJackT4.DIO dio_normally_on;
        private LabJackT4.DIO dio_normally_off;
        private bool settingsOk = false;
        private bool labJackConnected = false;

        #endregion 

        #region Properties

        /// <summary>
        /// Every access resolves the service again from the view model's service container.
        /// </summary>
        private IDialogService DialogService => GetService<IDialogService>();
        protected ISaveFileDialogService SaveFileDialogService { get => GetService<ISaveFileDialogService>(); }
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        protected IOpenFileDialogService OpenFileDialogService { get => GetService<IOpenFileDialogService>(); }
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();

        /// <summary>
        /// Set to true when a calibration value is captured or typed in; importing a file alone
        /// does not set it.
        /// </summary>
        public bool SaveCalibrationIsEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// SetBrunnen always sets the two Brunnen visibilities to opposite values, and the
        /// constructor starts them that way too.
        /// </summary>
        public Visibility BrunnenOnVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }
        public Visibility BrunnenOffVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// These gauge range markers hold window bounds from CalculateHysteresisValues and are
        /// replaced as a whole by SetLinearHystereseValues.
        /// </summary>
        public RangeValue LinearResStartValue
        {
            get { return GetValue<RangeValue>(); }
            set { SetValue(value); }
        }
        public RangeValue LinearResEndValue
        {
            get { return GetValue<RangeValue>(); }
            set { SetValue(value); }
        }
        public RangeValue LinearCapStartValue
        {
            get { return GetValue<RangeValue>(); }
            set { SetValue(value); }
        }

        public RangeValue LinearCapEndValue
        {
            get { return GetValue<RangeValue>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The reading shown on the linear gauges, copied from the latest measurement by
        /// SetLinearValues.
        /// </summary>
        public double LinearCapValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
        public double LinearResValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public QCRAModel CatFountainModel
        {
            get { return GetValue<QCRAModel>(); }
            set { SetValue(value); }
        }
        public LabJackButtonViewModel LabJackButtonViewModel
        {
            get { return GetValue<LabJackButtonViewModel>(); }
            set { SetValue(value); }
        }
        public MinMaxValues MinMaxValues
        {
            get { return GetValue<MinMaxValues>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Events

        public event EventHandler? ConnectionLost;
        public event EventHandler? ReloadSensorMetaDataEvent;

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Sets default visibilities and capacitance markers and wires the LabJack button and
        /// helper events. It leaves sensor, settingsService and MinMaxValues unset, although the
        /// calibration code reads them.
        /// </summary>
        public QCRACatFountainV2ViewModel()
        {
            CatFountainModel = new QCRAModel();
            LinearCapEndValue = new RangeValue(0);
            LinearCapStartValue = new RangeValue(0);

            //Standard visibility for brunnen symbol
            BrunnenOnVisibility = Visibility.Hidden;
            BrunnenOffVisibility = Visibility.Visible;

            SaveCalibrationIsEnabled = false;

            LabJackButtonViewModel = new LabJackButtonViewModel();
            LabJackButtonViewModel.ButtonIsEnabled = true;
            // Started connects the first LabJack found. Stopped drives both mapped pins low and
            // then disconnects.
            LabJackButtonViewModel.Started += StartAsync;
            LabJackButtonViewModel.Stopped += StopAsync;

            labJackHelper = new LabJackHelper();
            // A helper error disables the LabJack button and shows the error text in a message box
            // invoked through the dispatcher service. If no dispatcher service is registered, only
            // the button is disabled.
            labJackHelper.ErrorOccurred += (s, e) =>
            {
                LabJackButtonViewModel.ButtonIsEnabled = false;
                DispatcherService?.Invoke(() =>
                {
                    MessageBoxService.ShowMessage(e, "Error", MessageButton.OK, MessageIcon.Warning);
                });
            };

            labJackHelper.DeviceConnected += (s, e) =>
            {
            };

            // Losing the LabJack link is handled like a helper error, but with a fixed message.
            labJackHelper.DeviceConnectionLostEvent += (s, e) =>
            {
                LabJackButtonViewModel.ButtonIsEnabled = false;
                DispatcherService?.Invoke(() =>
                {
                    MessageBoxService.ShowMessage("Connection to LabJack device lost.", "Error", MessageButton.OK, MessageIcon.Warning);
                });
            };
        }

        /// <summary>
        /// Validates both arguments and loads the sensor-type limits used for clamping. It then
        /// fills the model's descriptive fields from the sensor and reads the LabJack pin settings.
        /// </summary>
        public QCRACatFountainV2ViewModel(ISettingsService settingsService, IXCRX_Base sensor) : this()
        {
            ArgumentNullException.ThrowIfNull(sensor);

            this.settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            this.sensor = sensor;

            MinMaxValues = XCRXConstants.GetMinMaxValues(sensor.SensorType.SensorType);

            CatFountainModel.SensorName = sensor.Name;
            CatFountainModel.SensorType = sensor.SensorType.SensorType;
            CatFountainModel.ProtocolVersion = sensor.FirmwareProtocolVersion.ProtocolVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild);
            CatFountainModel.FirmwareVersion = sensor.FirmwareProtocolVersion.FirmwareVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild);
            CatFountainModel.HardwareVersion = sensor.HardwareVersion.GetVersion(VersionVersion.Major);
            CatFountainModel.InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(sensor.InterfaceVoltage);
            CatFountainModel.TransmissionType = sensor.TransmissionType.ToString();
            // Date is the construction time. Neither import nor capture replaces it, so a saved
            // file carries the time this view model was built.
            CatFountainModel.Date = DateTime.Now;

            // When the sensor connection drops, the LabJack button is disabled and the helper is
            // disconnected and disposed.
            sensor.ConnectionLostEvent += () =>
            {
                LabJackButtonViewModel.ButtonIsEnabled = false;
                labJackHelper.DisconnectLabJackDevice();
                labJackHelper.Dispose();
            };

            //Check settings
            CheckSettings();
        }

        /// <summary>
        /// Passes false, so the pin writes and the helper disposal, which need managed objects, are
        /// skipped.
        /// </summary>
        ~QCRACatFountainV2ViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. With disposing true, it drives both
        /// mapped pins low before disposing the LabJack helper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    SetDio(false, false);
                    labJackHelper?.Dispose();
                }
                disposed = true;
            }
        }

        #endregion 

        #region Commands

        /// <summary>
        /// Import calibration
        /// </summary>
        public ICommand ImportCalibration
        {
            get
            {
                // Opens a JSON file dialog in the application directory and reads a QCRAModel.
                // Only resistance, capacitance, temperature and the two hysteresis values are
                // copied; name, versions and date stay as built from the connected sensor.
                return new AsyncCommand(async () =>
                {
                    try
                    {
                        OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                        OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain!.BaseDirectory ?? "";
                        OpenFileDialogService.RestoreDirectory = true;
                        OpenFileDialogService.FilterIndex = 1;

                        if (OpenFileDialogService.ShowDialog())
                        {
                            string filePath = OpenFileDialogService.Files.First().GetFullName();

                            // A null read result is turned into an exception, so the catch below
                            // reports it like any other read failure.
                            var model = ExportImportJsonFileHelperBase<QCRAModel>.ReadFile(filePath) ?? throw new Exception("Error while reading calibration file.");

                            // A file for another sensor type is rejected before anything is
                            // copied, which leaves the current calibration intact.
                            if (model.SensorType != sensor.SensorType.SensorType)
                            {
                                MessageBoxService.ShowMessage(string.Format(I18N.LCPBSensorViewLevelTabImportConfWrongType, model.SensorType.ToString(), sensor.SensorType.SensorType.ToString()), "Error", MessageButton.OK, MessageIcon.Warning);
                                return;
                            }

                            this.CatFountainModel.Resistance = model.Resistance;
                            this.CatFountainModel.Capacitive = model.Capacitive;
                            this.CatFountainModel.Temperature = model.Temperature;
                            this.CatFountainModel.CapHysteresis = model.CapHysteresis;
                            this.CatFountainModel.ResHysteresis = model.ResHysteresis;

                            // SetBrunnen runs before actualValuesSet is set to true. On a first
                            // calibration, the in-window test therefore starts with the next
                            // reading from UpdateChartData.
                            SetLinearHystereseValues();
                            SetBrunnen();
                            actualValuesSet = true;

                            RaisePropertiesChanged(nameof(CatFountainModel));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Warning);
                    }
                });
            }
        }

        /// <summary>
        /// Save calibration
        /// </summary>
        public ICommand SaveCalibration
        {
            get
            {
                return new AsyncCommand(async () =>
                {
                    try
                    {
                        SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterJSON;
                        SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtJSON;
                        SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain!.BaseDirectory ?? "";
                        SaveFileDialogService.RestoreDirectory = true;
                        // The default name ends with a timestamp down to the second, so repeated
                        // saves get distinct names.
                        SaveFileDialogService.DefaultFileName = $"GALLANIX_{sensor.Name}_RC_Button_Simulation" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                        SaveFileDialogService.FilterIndex = 1;

                        if (SaveFileDialogService.ShowDialog())
                        {
                            string filePath = SaveFileDialogService.GetFullFileName();
                            // Writes the whole model as JSON, descriptive fields and Date
                            // included.
                            ExportImportJsonFileHelperBase<QCRAModel>.GenerateFile(filePath, CatFountainModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Warning);
                    }
                });
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connection failures are reported inside ConnectLabJack rather than through the returned
        /// task.
        /// </summary>
        private async Task StartAsync()
        {
            ConnectLabJack();
        }

        private async Task StopAsync()
        {           
            // The pins are driven low while the device is still connected; only then is the link
            // dropped.
            SetDio(false, false);
            labJackHelper.DisconnectLabJackDevice();
            labJackConnected = false;
        }

        /// <summary>
        /// Reads the pin mapping from settings into dio_normally_on and dio_normally_off. Any
        /// exception, including one from a missing settings service, is shown in a message box.
        /// </summary>
        private void CheckSettings()
        {
            try
            {
                string lj_settings_string = settingsService!.GetStringValue(SettingsKey.QCRACatFountainLabJack);
                string lj_settings_normally_on = string.Empty;
                string lj_settings_normally_off = string.Empty;

                if (!string.IsNullOrEmpty(lj_settings_string))
                {
                    string[] settings = lj_settings_string.Split(';');

                    // For "NORMALLY_ON:X;NORMALLY_OFF:Y", the on entry yields "X", the text after
                    // the first colon. A missing entry becomes "", whose Split has one element, so
                    // ElementAtOrDefault(1) is null and the value stays empty. "NORMALLY_OFF" does
                    // not start with "NORMALLY_ON", so neither prefix matches the other's entry.
                    lj_settings_normally_on = settings.FirstOrDefault(c => c.StartsWith("NORMALLY_ON"), "").Split(':').ElementAtOrDefault(1) ?? string.Empty;
                    lj_settings_normally_off = settings.FirstOrDefault(c => c.StartsWith("NORMALLY_OFF"), "").Split(':').ElementAtOrDefault(1) ?? string.Empty;
                }

                // The text must parse as a LabJackT4.DIO member; this TryParse overload is
                // case-sensitive and also accepts numeric strings. If parsing fails, the pin falls
                // back to _None and is never written.
                if (!string.IsNullOrEmpty(lj_settings_normally_on) && Enum.TryParse(lj_settings_normally_on, out LabJackT4.DIO dioNormallyOn))
                {
                    this.dio_normally_on = dioNormallyOn;
                    settingsOk = true;
                }
                else
                {
                    this.dio_normally_on = LabJackT4.DIO._None;
                }

                if (!string.IsNullOrEmpty(lj_settings_normally_off) && Enum.TryParse(lj_settings_normally_off, out LabJackT4.DIO dioNormallyOff))
                {
                    this.dio_normally_off = dioNormallyOff;
                    settingsOk = true;
                }
                else
                {
                    this.dio_normally_off = LabJackT4.DIO._None;
                }

                this.RaisePropertiesChanged();

            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK, MessageIcon.Warning);
            }
        }

        /// <summary>
        /// Rescans for devices and connects to the first one found. If none is found, nothing
        /// happens and labJackConnected keeps its previous value.
        /// </summary>
        private void ConnectLabJack()
        {
            try
            {
                labJackHelper.InitLabJackDevices();
                if (labJackHelper.LabJackDevices.Count > 0) {
                    labJackConnected = labJackHelper.ConnectLabJackDevice(labJackHelper.LabJackDevices.First());

                    if (labJackConnected) {
                        // Settings are reread on every connect, so a pin mapping changed since
                        // construction takes effect here.
                        CheckSettings();
                        //Set Dios to standard
                        if (dio_normally_off != LabJackT4.DIO._None) {
                            // Each mapped pin is configured as an output and driven low. Both
                            // outputs stay low until SetBrunnen runs with a calibration and calls
                            // SetDio.
                            labJackHelper.ConfigureDigitalIO(dio_normally_off, LabJackInterface.DIRECTION.Output);
                            labJackHelper.WriteDigitalIO(dio_normally_off, false);
                        }

                        if (dio_normally_on != LabJackT4.DIO._None) {
                            labJackHelper.ConfigureDigitalIO(dio_normally_on, LabJackInterface.DIRECTION.Output);
                            labJackHelper.WriteDigitalIO(dio_normally_on, false);
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Any connection or configuration error disables the button. The message box is
                // shown directly, without the dispatcher service that the helper event handlers
                // use.
                LabJackButtonViewModel.ButtonIsEnabled = false;
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK, MessageIcon.Warning);
            }
        }

        /// <summary>
        /// The first argument drives the normally-on pin and the second the normally-off pin;
        /// unmapped pins are skipped. SetBrunnen passes (false, true) inside the windows and (true,
        /// false) outside them.
        /// </summary>
        private void SetDio(bool non, bool noff)
        {
            if (dio_normally_on != LabJackT4.DIO._None) {
                labJackHelper.WriteDigitalIO(dio_normally_on, non);
            }
            if (dio_normally_off != LabJackT4.DIO._None) {
                labJackHelper.WriteDigitalIO(dio_normally_off, noff);
            }
        }

        /// <summary>
        /// Centres a window whose width equals the hysteresis on each calibration value, then
        /// shifts it to stay within the sensor-type limits. Half the hysteresis is truncated:
        /// capacitance 100 with hysteresis 20 gives 90..110, and hysteresis 21 also gives 90..110.
        /// </summary>
        private (int capStart, int capEnd, int resStart, int resEnd) CalculateHysteresisValues()
        {
            var capH = (int)(CatFountainModel.CapHysteresis / 2);
            var resH = (int)(CatFountainModel.ResHysteresis / 2);
            var resValue = (int)CatFountainModel.Resistance;
            var capValue = (int)CatFountainModel.Capacitive;

            var resCapStartValue = capValue - capH;
            var resCapEndValue = capValue + capH;
            var resResStartValue = resValue - resH;
            var resResEndValue = resValue + resH;


            // cap
            if (resCapStartValue < MinMaxValues.QCRACatFountainCapacitive_Min)
            {
                resCapStartValue = MinMaxValues.QCRACatFountainCapacitive_Min;
                resCapEndValue = (int)CatFountainModel.CapHysteresis;
            }

            // Above the maximum, the window is anchored at the maximum: with maximum 1000,
            // capacitance 995 and hysteresis 20, the end 1005 overflows and the window becomes
            // 980..1000. This check runs after the minimum check, so a hysteresis wider than the
            // whole range ends up anchored at the maximum.
            if (resCapEndValue > MinMaxValues.QCRACatFountainCapacitive_Max)
            {
                resCapStartValue = MinMaxValues.QCRACatFountainCapacitive_Max - (int)CatFountainModel.CapHysteresis;
                resCapEndValue = MinMaxValues.QCRACatFountainCapacitive_Max;
            }

            // res
            if (resResStartValue < MinMaxValues.QCRACatFountainResistance_Min)
            {
                resResStartValue = MinMaxValues.QCRACatFountainResistance_Min;
                resResEndValue = (int)CatFountainModel.ResHysteresis;
            }

            if (resResEndValue > MinMaxValues.QCRACatFountainResistance_Max)
            {
                resResStartValue = MinMaxValues.QCRACatFountainResistance_Max - (int)CatFountainModel.ResHysteresis;
                resResEndValue = MinMaxValues.QCRACatFountainResistance_Max;
            }

            return (resCapStartValue, resCapEndValue, resResStartValue, resResEndValue);
        }

        /// <summary>
        /// Called once per new reading. Each of the two update steps runs through its own
        /// synchronous dispatcher invoke.
        /// </summary>
        public void UpdateChartData(XCRXSensorMeasurementItem item)
        {
            currentMeasurementValue = item;

            //Check if brunnen should show (if calibration is there)
            SetBrunnen();
            SetLinearValues();
        }

        /// <summary>
        /// Runs on the UI dispatcher and blocks the caller until it finishes. Without a current
        /// Application, nothing happens.
        /// </summary>
        private void SetBrunnen()
        {
            Application.Current?.Dispatcher?.Invoke(new Action(() =>
            {
                if (currentMeasurementValue != null && actualValuesSet)
                {
                    var (resCapStartValue, resCapEndValue, resResStartValue, resResEndValue) = CalculateHysteresisValues();
                    
                    // Both readings must lie strictly inside their windows, so a value equal to a
                    // bound counts as outside. With a capacitance window of 90..110, a reading of
                    // 110 switches the Brunnen off.
                    if (currentMeasurementValue.Resistance < resResEndValue && currentMeasurementValue.Resistance > resResStartValue && currentMeasurementValue.Capacitive < resCapEndValue && currentMeasurementValue.Capacitive > resCapStartValue)
                    {
                        //Show Brunnen
                        BrunnenOnVisibility = Visibility.Visible;
                        BrunnenOffVisibility = Visibility.Hidden;

                        // Inside the windows, the normally-on pin goes low and the normally-off
                        // pin goes high; outside, the reverse.
                        SetDio(false, true);
                    }
                    else
                    {
                        //Remove brunnen
                        BrunnenOnVisibility = Visibility.Hidden;
                        BrunnenOffVisibility = Visibility.Visible;

                        SetDio(true, false);
                    }
                }
                // Raised on every call, even before any calibration exists, when nothing has
                // changed.
                RaisePropertiesChanged(nameof(BrunnenOnVisibility), nameof(BrunnenOffVisibility));
            }));
        }

        /// <summary>
        /// Recomputes the window bounds and replaces the gauge markers. It does not test the
        /// current reading, so callers that need the Brunnen state follow it with SetBrunnen.
        /// </summary>
        private void SetLinearHystereseValues()
        {
            var (resCapStartValue, resCapEndValue, resResStartValue, resResEndValue) = CalculateHysteresisValues();

            LinearCapStartValue = new RangeValue(resCapStartValue);
            LinearCapEndValue = new RangeValue(resCapEndValue);
            LinearResStartValue = new RangeValue(resResStartValue);
            LinearResEndValue = new RangeValue(resResEndValue);
            RaisePropertiesChanged(nameof(LinearCapStartValue), nameof(LinearCapEndValue), nameof(LinearResStartValue), nameof(LinearResEndValue));
        }

        private void SetLinearValues()
        {
            Application.Current?.Dispatcher?.Invoke(new Action(() =>
            {
                if (currentMeasurementValue != null)
                {
                    LinearCapValue = currentMeasurementValue.Capacitive;
                    LinearResValue = currentMeasurementValue.Resistance;
                    RaisePropertiesChanged(nameof(LinearCapValue), nameof(LinearResValue));
                }
            }));
        }

        /// <summary>
        /// Takes the latest reading as the calibration point, converting resistance and capacitance
        /// to long. With no reading yet, the command returns without changing anything.
        /// </summary>
        public ICommand AddActualValuesCommand => new DelegateCommand<object>((s) =>
        {
            if (currentMeasurementValue is null)
            {
                return;
            }

            actualValuesSet = true;
            SaveCalibrationIsEnabled = true;
            CatFountainModel.Resistance = Convert.ToInt64(currentMeasurementValue.Resistance);
            CatFountainModel.Capacitive = Convert.ToInt64(currentMeasurementValue.Capacitive);
            CatFountainModel.Temperature = currentMeasurementValue.SensorTemp;

            // Only the markers are updated here; the Brunnen symbol and the outputs follow with
            // the next UpdateChartData.
            SetLinearHystereseValues();

            RaisePropertiesChanged(nameof(SaveCalibrationIsEnabled), nameof(CatFountainModel));
        });

        /// <summary>
        /// The sender's control name selects which model value changes. Other names change no value
        /// but still recompute the markers and the Brunnen state. Changing only a hysteresis does
        /// not mark a calibration as present.
        /// </summary>
        public ICommand SpinEditValueChanged => new DelegateCommand<object>((s) =>
        {
            if (s is SpinEdit spinEdit)
            {
                if (spinEdit.Name == "spinCapHysteresis")
                {
                    CatFountainModel.CapHysteresis = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinResHysteresis")
                {
                    CatFountainModel.ResHysteresis = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinRes")
                {
                    actualValuesSet = true;
                    SaveCalibrationIsEnabled = true;
                    CatFountainModel.Resistance = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinCap")
                {
                    actualValuesSet = true;
                    SaveCalibrationIsEnabled = true;
                    CatFountainModel.Capacitive = Convert.ToInt64(spinEdit.Value);
                }
                SetLinearHystereseValues();
                SetBrunnen();
                RaisePropertiesChanged(nameof(CatFountainModel));
            }
        });

        #endregion 

        #region Others

        public ICommand LoadedCommand => new DelegateCommand<object>((s) =>
        {
        });

        #endregion 

        #region IDispose

        /// <summary>
        /// Releases the hardware and suppresses the finalizer, whose Dispose(false) would do no
        /// more than set the flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
