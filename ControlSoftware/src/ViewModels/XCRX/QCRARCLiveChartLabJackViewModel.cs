/*
 * Drives a live RC chart for one sensor and a digital output state that reports whether the latest
 * measurement lies inside hysteresis bands. The bands are built around the calibrated capacitance
 * and resistance in CatFountainModel. Each UpdateChartData call stores the measurement and
 * replaces the chart source with a single "Measured" point. It fits the chart once on the second
 * call, then re-evaluates the output state through SetBrunnen. A child settings view model raises
 * events on calibration import, value edits and the inversion toggle, and the handlers recompute
 * the band lines and the output state. CheckSettings reads the NORMALLY_ON and NORMALLY_OFF
 * entries of a stored settings string at construction to decide which output indicators are shown.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using gallanix.tools.devices.labjack;
using static gallanix.tools.devices.labjack.LabJackT4;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using ControlSoftware.Models.XCRX;
using MessageBox = System.Windows.MessageBox;
using ControlSoftware.Models;
using ControlSoftware.Models.Helper;
using ControlSoftware.Helper.Settings;

namespace ControlSoftware.ViewModels.XCRX
{
    public class QCRARCLiveChartLabJackViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Assigned only by the two-argument constructor, so it stays null in an instance built
        /// with the parameterless one.
        /// </summary>
        private readonly IXCRX_Base sensor;
        /// <summary>
        /// Together with isInit, counts measurement updates until the chart is fitted once, on the
        /// second update.
        /// </summary>
        private int initCounter = 0;
        bool isInit = true;
        /// <summary>
        /// Guards only the clear-and-refill of internalDataSource in UpdateChartData; no other
        /// field is read or written under it.
        /// </summary>
        readonly object sync;

        /// <summary>
        /// Latest item passed to UpdateChartData; while it is null, SetBrunnen and
        /// SetLinearHystereseValues do nothing.
        /// </summary>
        private XCRXSensorMeasurementItem currentMeasurementValue;
        private readonly RealTimeDataCollection<XCRXMediaItem> internalDataSource = new RealTimeDataCollection<XCRXMediaItem>();

        private ISettingsService settingsService;

        private bool disposed;
        private bool settingsOk = false;
        /// <summary>
        /// Inversion flag copied from the settings view model; when true, SetOutputState stores the
        /// opposite of what it is given.
        /// </summary>
        private bool tsnoffnon = false;

        public event EventHandler ConnectionLost;
        public event EventHandler ReloadSensorMetaDataEvent;

        /// <summary>
        /// Services are resolved on every access through GetService rather than cached.
        /// </summary>
        IDialogService DialogService { get { return GetService<IDialogService>(); } }
        protected ISaveFileDialogService SaveFileDialogService { get { return GetService<ISaveFileDialogService>(); } }
        IMessageBoxService MessageBoxService { get { return GetService<IMessageBoxService>(); } }
        protected IOpenFileDialogService OpenFileDialogService { get { return GetService<IOpenFileDialogService>(); } }

        IDispatcherService DispatcherService { get { return GetService<IDispatcherService>(); } }
        /// <summary>
        /// The four Line* values are band edges shown on the chart; only SetLinearHystereseValues
        /// writes them.
        /// </summary>
        public double LineResStartValue
        {
            get => GetValue<double>();
            set => SetValue(value);
        }
        public double LineResEndValue
        {
            get => GetValue<double>();
            set => SetValue(value);
        }
        public double LineCapStartValue
        {
            get => GetValue<double>();
            set => SetValue(value);
        }
        public double LineCapEndValue
        {
            get => GetValue<double>();
            set => SetValue(value);
        }
        /// <summary>
        /// Stays false until the first band is computed, and nothing shown hides the lines again
        /// afterwards.
        /// </summary>
        public bool IsLineVisible
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        /// <summary>
        /// The setter copies the items into the existing collection instead of replacing it, so
        /// anything bound to MediaDataSource keeps the same instance.
        /// </summary>
        public ObservableCollection<XCRXMediaItem> MediaDataSource
        {
            get { return internalDataSource; }
            set
            {
                internalDataSource.Clear();
                internalDataSource.AddRange(value);
            }
        }

        public XCRXRCLiveChartSettingsViewModel XCRXRCLiveChartSettingsViewModel
        {
            get => GetValue<XCRXRCLiveChartSettingsViewModel>();
            set => SetValue(value);
        }
        /// <summary>
        /// Holds the calibrated Capacitive and Resistance values and the two hysteresis widths that
        /// CalculateHysteresisValues reads; the same instance is handed to the settings view model.
        /// </summary>
        public QCRAModel CatFountainModel
        {
            get => GetValue<QCRAModel>();
            set => SetValue(value);
        }
        /// <summary>
        /// Defaults to Visible and is never collapsed by CheckSettings, unlike the two indicator
        /// visibilities.
        /// </summary>
        public Visibility OutputVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }
        public Visibility NormallyOnVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }
        public Visibility NormallyOffVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }
        public int NormallyOnValue
        {
            get => GetValue<int>();
            set => SetValue(value);
        }
        public int NormallyOffValue
        {
            get => GetValue<int>();
            set => SetValue(value);
        }
        /// <summary>
        /// Written only through SetOutputState, so the inversion flag is always applied.
        /// </summary>
        public bool OutputState
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Per-sensor-type limits used to clamp the hysteresis bands; set only by the two-argument
        /// constructor.
        /// </summary>
        public MinMaxValues MinMaxValues
        {
            get => GetValue<MinMaxValues>();
            set => SetValue(value);
        }

        /// <summary>
        /// The parameterless constructor creates a default instance; the two-argument constructor
        /// replaces it with one built for the sensor type and attaches all handlers to that
        /// replacement.
        /// </summary>
        QCRARCLiveChartLabJackSettingsViewModel labJackSettingsViewModel;

        /// <summary>
        /// All indicator visibilities start Visible so they show until CheckSettings decides
        /// otherwise.
        /// </summary>
        public QCRARCLiveChartLabJackViewModel()
        {
            sync = new object();
            CatFountainModel = new QCRAModel();
            IsLineVisible = false;
            LineCapEndValue = 0;
            LineCapStartValue = 0;
            LineResEndValue = 0;
            LineResStartValue = 0;
            OutputVisibility = Visibility.Visible;
            NormallyOnVisibility = Visibility.Visible;
            NormallyOffVisibility = Visibility.Visible;
            labJackSettingsViewModel = new QCRARCLiveChartLabJackSettingsViewModel();
        }

        /// <summary>
        /// Runs this() first, so the defaults are set and then partly overwritten here.
        /// </summary>
        public QCRARCLiveChartLabJackViewModel(ISettingsService settingsService, IXCRX_Base sensor) : this()
        {
            ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));
            this.settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            this.sensor = sensor;
            // Must be set before any handler or update can call CalculateHysteresisValues, which
            // compares against these limits.
            MinMaxValues = XCRXConstants.GetMinMaxValues(sensor.SensorType.SensorType);

            XCRXRCLiveChartSettingsViewModel = new XCRXRCLiveChartSettingsViewModel(sensor.SensorType.SensorType);
            XCRXRCLiveChartSettingsViewModel.AutoFitTo = XCRXRCLiveChartSettingsViewModel.AutoFitToOptions.All;

            CatFountainModel.SensorName = sensor.Name;
            CatFountainModel.SensorType = sensor.SensorType.SensorType;
            CatFountainModel.ProtocolVersion = sensor.FirmwareProtocolVersion.ProtocolVersion.GetVersion(VersionVersion.Major);
            CatFountainModel.FirmwareVersion = sensor.FirmwareProtocolVersion.FirmwareVersion.GetVersion(VersionVersion.Major);
            CatFountainModel.HardwareVersion = sensor.HardwareVersion.GetVersion(VersionVersion.Minor);
            CatFountainModel.InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(sensor.InterfaceVoltage);
            CatFountainModel.TransmissionType = sensor.TransmissionType.ToString();
            // Records the time of construction, not the time of any measurement.
            CatFountainModel.Date = DateTime.Now;


            sensor.ConnectionLostEvent += () =>
            {
            };

            // Handlers are attached to this instance, so they must follow its creation here; the
            // default one from this() is discarded.
            labJackSettingsViewModel = new QCRARCLiveChartLabJackSettingsViewModel(sensor.SensorType.SensorType, CatFountainModel);
            labJackSettingsViewModel.CalibrationImportedEvent += (s, e) =>
            {
                // An import without actual values leaves the lines and the output state untouched.
                if (labJackSettingsViewModel.ActualValuesSet)
                {
                    SetLinearHystereseValues();
                    SetBrunnen();
                    RaisePropertiesChanged(nameof(CatFountainModel));
                }
            };
            labJackSettingsViewModel.CalibrationSavedEvent += (s, e) =>
            {
            };
            // Adding actual values refreshes only the band lines; the output state is re-evaluated
            // at the next measurement or value edit.
            labJackSettingsViewModel.AddActualValuesEvent += (s, e) =>
            {
                SetLinearHystereseValues();
                RaisePropertiesChanged(nameof(CatFountainModel));
            };
            labJackSettingsViewModel.SpinEditValueChangedEvent += (s, e) =>
            {
                SetLinearHystereseValues();
                SetBrunnen();
                RaisePropertiesChanged(nameof(CatFountainModel));
            };
            // After a toggle the output is set to false passed through the new flag, so it reads
            // true when inverted, until the next SetBrunnen call.
            labJackSettingsViewModel.ToggleSwitchIsCheckedEvent += (s, e) =>
            {
                tsnoffnon = labJackSettingsViewModel.TsNoffNon;
                SetOutputState(false);
            };
            // Runs last because it needs settingsService, which is assigned above.
            CheckSettings();
        }

        ~QCRARCLiveChartLabJackViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// A second call returns early; the only effect is setting the flag, and the event handlers
        /// attached in the constructor stay attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
        }

        /// <summary>
        /// Expects entries separated by ';' with key and value separated by ':', for example
        /// "NORMALLY_ON:&lt;DIO name&gt;;NORMALLY_OFF:&lt;DIO name&gt;". An entry with no ':'
        /// yields an empty value and collapses its indicator.
        /// </summary>
        private void CheckSettings()
        {
            try
            {
                string labJackString = settingsService.GetStringValue(SettingsKey.QCRACatFountainLabJack);

                string normallyOnDigitalOutput = string.Empty;
                string normallyOffDigitalOutput = string.Empty;

                if (!string.IsNullOrEmpty(labJackString))
                {
                    string[] labJackSettingsArray = labJackString.Split(';');
                    // A missing entry falls back to "", which splits to one element, so
                    // ElementAtOrDefault(1) returns null and the value becomes empty. StartsWith
                    // keeps "NORMALLY_OFF" from matching the "NORMALLY_ON" prefix, because the
                    // letters after "NORMALLY_O" differ.
                    normallyOnDigitalOutput = labJackSettingsArray.FirstOrDefault(c => c.StartsWith("NORMALLY_ON"), "").Split(':').ElementAtOrDefault(1) ?? string.Empty;
                    normallyOffDigitalOutput = labJackSettingsArray.FirstOrDefault(c => c.StartsWith("NORMALLY_OFF"), "").Split(':').ElementAtOrDefault(1) ?? string.Empty;

                }

                // Only whether parsing succeeds matters; the parsed DIO is discarded.
                // Enum.TryParse is case-sensitive here and also accepts any integer text.
                if (!string.IsNullOrEmpty(normallyOnDigitalOutput) && Enum.TryParse(normallyOnDigitalOutput, out DIO normallyOnOutput))
                {
                    OutputVisibility = Visibility.Visible;
                    NormallyOnVisibility = Visibility.Visible;
                    settingsOk = true;
                }
                else
                {
                    NormallyOnVisibility = Visibility.Collapsed;
                }

                if (!string.IsNullOrEmpty(normallyOffDigitalOutput) && Enum.TryParse(normallyOffDigitalOutput, out DIO normallyOffOutput))
                {
                    OutputVisibility = Visibility.Visible;
                    NormallyOffVisibility = Visibility.Visible;
                    settingsOk = true;
                }
                else
                {
                    NormallyOffVisibility = Visibility.Collapsed;
                }
                RaisePropertiesChanged(nameof(OutputVisibility), nameof(NormallyOnVisibility), nameof(NormallyOffVisibility));
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Example: with tsnoffnon true, SetOutputState(true) stores false and
        /// SetOutputState(false) stores true.
        /// </summary>
        private void SetOutputState(bool state)
        {
            OutputState = tsnoffnon ? !state : state;
            RaisePropertiesChanged(nameof(OutputState));
        }

        /// <summary>
        /// Each band is the value plus or minus half the width, truncated to int. Example:
        /// Capacitive 100.9 with CapHysteresis 21 gives 100 and 10, so the band is 90..110. A band
        /// crossing the minimum becomes 0..width, and one crossing the maximum becomes (max -
        /// width)..max. The maximum check runs after the minimum check, so a width larger than the
        /// range ends up clamped to the maximum.
        /// </summary>
        private (int capHysteresisStart, int capHysteresisEnd, int resHysteresisStart, int resHysteresisEnd) CalculateHysteresisValues()
        {
            int capHystereseFloor = (int)(CatFountainModel.CapHysteresis / 2);
            int resHystereseFloor = (int)(CatFountainModel.ResHysteresis / 2);

            int res = (int)CatFountainModel.Resistance;
            int cap = (int)CatFountainModel.Capacitive;

            int capHysteresisStart = cap - capHystereseFloor;
            int capHysteresisEnd = cap + capHystereseFloor;

            int resHysteresisStart = res - resHystereseFloor;
            int resHysteresisEnd = res + resHystereseFloor;


            // minimum unterschritten
            if (capHysteresisStart < MinMaxValues.QCRACatFountainCapacitive_Min)
            {
                // The start is reset to 0 rather than to the minimum. For example, with a minimum
                // of 0, cap 5 and width 20 give a start of -5, which becomes 0..20.
                capHysteresisStart = 0;
                capHysteresisEnd = (int)CatFountainModel.CapHysteresis;
            }
            // maximum überschritten
            if (capHysteresisEnd > MinMaxValues.QCRACatFountainCapacitive_Max)
            {
                capHysteresisStart = MinMaxValues.QCRACatFountainCapacitive_Max - (int)CatFountainModel.CapHysteresis;
                capHysteresisEnd = MinMaxValues.QCRACatFountainCapacitive_Max;
            }

            // minimum unterschritten
            if (resHysteresisStart < MinMaxValues.QCRACatFountainResistance_Min)
            {
                resHysteresisStart = 0;
                resHysteresisEnd = (int)CatFountainModel.ResHysteresis;
            }
            // maximum überschritten
            if (resHysteresisEnd > MinMaxValues.QCRACatFountainResistance_Max)
            {
                resHysteresisStart = MinMaxValues.QCRACatFountainResistance_Max - (int)CatFountainModel.ResHysteresis;
                resHysteresisEnd = MinMaxValues.QCRACatFountainResistance_Max;
            }

            return (capHysteresisStart, capHysteresisEnd, resHysteresisStart, resHysteresisEnd);
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher and does nothing when there is no current
        /// Application. Both measurement and actual values must be present, otherwise OutputState
        /// keeps its last value.
        /// </summary>
        private void SetBrunnen()
        {
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                if (currentMeasurementValue != null && labJackSettingsViewModel.ActualValuesSet)
                {
                    var (capHysteresisStart, capHysteresisEnd, resHysteresisStart, resHysteresisEnd) = CalculateHysteresisValues();

                    // Band checks are strict, so a value equal to a band edge counts as outside. A
                    // CandR measurement that fails this test falls through the later type checks
                    // to the final else and sets false.
                    if (labJackSettingsViewModel.SelectedMatchingType.MatchingType == MatchingType.CandR && currentMeasurementValue.Resistance < resHysteresisEnd && currentMeasurementValue.Resistance > resHysteresisStart && currentMeasurementValue.Capacitive < capHysteresisEnd && currentMeasurementValue.Capacitive > capHysteresisStart)
                    {
                        SetOutputState(true);
                    }
                    else
                    if (labJackSettingsViewModel.SelectedMatchingType.MatchingType == MatchingType.CorR)
                    {
                        if ((currentMeasurementValue.Resistance < resHysteresisEnd && currentMeasurementValue.Resistance > resHysteresisStart) || (currentMeasurementValue.Capacitive < capHysteresisEnd && currentMeasurementValue.Capacitive > capHysteresisStart))
                        {
                            SetOutputState(true);
                        }
                        else
                        {
                            SetOutputState(false);
                        }
                    }
                    else
                    if (labJackSettingsViewModel.SelectedMatchingType.MatchingType == MatchingType.C)
                    {
                        if (currentMeasurementValue.Capacitive < capHysteresisEnd && currentMeasurementValue.Capacitive > capHysteresisStart)
                        {
                            SetOutputState(true);
                        }
                        else
                        {
                            SetOutputState(false);
                        }
                    }
                    else
                    if (labJackSettingsViewModel.SelectedMatchingType.MatchingType == MatchingType.R)
                    {
                        if (currentMeasurementValue.Resistance < resHysteresisEnd && currentMeasurementValue.Resistance > resHysteresisStart)
                        {
                            SetOutputState(true);
                        }
                        else
                        {
                            SetOutputState(false);
                        }
                    }
                    else
                    {
                        // Any other matching type stores false, or true after inversion.
                        SetOutputState(false);
                    }
                }
            });
        }

        /// <summary>
        /// Has the same preconditions as SetBrunnen but runs on the calling thread without the
        /// dispatcher.
        /// </summary>
        private void SetLinearHystereseValues()
        {
            if (currentMeasurementValue != null && labJackSettingsViewModel.ActualValuesSet)
            {
                var (capHysteresisStart, capHysteresisEnd, resHysteresisStart, resHysteresisEnd) = CalculateHysteresisValues();

                LineCapStartValue = capHysteresisStart;
                LineCapEndValue = capHysteresisEnd;
                LineResStartValue = resHysteresisStart;
                LineResEndValue = resHysteresisEnd;
                IsLineVisible = true;
                RaisePropertiesChanged(nameof(LineCapStartValue), nameof(LineCapEndValue), nameof(LineResStartValue), nameof(LineResEndValue), nameof(IsLineVisible));
            }
        }


        /// <summary>
        /// Passing null clears the chart and the stored measurement, which turns SetBrunnen into a
        /// no-op and leaves OutputState as it was.
        /// </summary>
        public void UpdateChartData(XCRXSensorMeasurementItem item)
        {
            currentMeasurementValue = item;
            labJackSettingsViewModel.CurrentMeasurementValue = item;
            List<XCRXMediaItem> list = new List<XCRXMediaItem>();
            if (item != null)
            {
                // The single point is drawn in opaque red with zero tolerance.
                XCRXMediaItem measuredItem = new XCRXMediaItem()
                {
                    Name = "Measured",
                    Capacitive = item.Capacitive,
                    Resistance = item.Resistance,
                    Tolerance = 0,
                    ColorCode = Color.FromArgb(255, 227, 53, 41),
                };
                list.Add(measuredItem);
                // Only non-null items are forwarded as the actual value to the chart settings.
                XCRXRCLiveChartSettingsViewModel.SetActualMeasurementValue(measuredItem);
            }
            lock (sync)
            {
                internalDataSource.Clear();
                internalDataSource.AddRange(list);
            }
            // Counts every call, including those with null items, and fits the chart once on the
            // second call. isInit is never set back to true, so the fit does not repeat.
            if (isInit)
            {
                initCounter++;
                if (initCounter == 2)
                {
                    isInit = false;
                    initCounter = 0;
                    XCRXRCLiveChartSettingsViewModel.FitToActualValues();
                }
            }
            RaisePropertiesChanged(nameof(MediaDataSource));
            // Runs after the chart update so the output state follows the newly stored
            // measurement.
            SetBrunnen();
        }

        #region Commands
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(s =>
                {

                });
            }
        }
        /// <summary>
        /// Each read of the property builds a new command. The dialog has a single OK button and
        /// receives the chart settings view model instance held here.
        /// </summary>
        public ICommand ChartSettingsCommand
        {
            get
            {
                return new DelegateCommand<object>(s =>
                {
                    var continueCommand = new UICommand() { Id = "ok", Caption = "OK", IsDefault = true, IsCancel = false };
                    DialogService.ShowDialog(new[] { continueCommand }, "RC LiveChart settings", "XCRXRCLiveChartSettingsView", XCRXRCLiveChartSettingsViewModel);
                });
            }
        }
        /// <summary>
        /// Opens the same settings view model instance whose events drive the line and output
        /// updates in this class.
        /// </summary>
        public ICommand SettingsBtnCommand
        {
            get
            {
                return new DelegateCommand<object>(s =>
                {
                    var continueCommand = new UICommand() { Id = "ok", Caption = "OK", IsDefault = true, IsCancel = false };
                    DialogService.ShowDialog(new[] { continueCommand }, "Settings", "QCRARCLiveChartLabJackSettingsView", labJackSettingsViewModel);
                });
            }

        }

        #endregion

        /// <summary>
        /// Suppresses finalization because Dispose(true) has already set the disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
