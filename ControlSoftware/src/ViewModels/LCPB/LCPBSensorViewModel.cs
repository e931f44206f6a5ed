/*
 * Presents one connected sensor, or a measurement restored from saved files, as a WPF view model
 * built on DevExpress MVVM. The public constructor wires child view models for charting, logging,
 * calibration, PWM limits and settings to the sensor and subscribes to its connection-lost event.
 * CreateFromLogAsync instead rebuilds a display-only instance, with its settings, PWM and
 * calibration tabs collapsed, from a saved JSON snapshot plus log and chart files. Starting a
 * measurement opens the log files, locks the editing controls and subscribes UpdateUI to the
 * sensor's polling event; UpdateUI appends each sample to the files and pushes values to the views
 * through the dispatcher. Calibration or settings changes trigger ReloadSensorMetaDataAsync, which
 * re-reads the device and rewrites the JSON snapshot.
 */
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using ControlSoftware.Helper;
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models;
using ControlSoftware.Models.Sensor;
using ControlSoftware.ViewModels.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Properties;

namespace ControlSoftware.ViewModels.LCPB
{
    /// <summary>
    /// Opt-in serialization means Newtonsoft.Json writes only the members marked JsonProperty.
    /// CreateFromLogAsync reads keys such as pwmLimit, customerCalibrationData and
    /// factoryCalibrationData back from such a snapshot.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LCPBSensorViewModel : ViewModelBase, ISensorViewModel, IDisposable
    {
        /// <summary>
        /// Counts polling cycles handled by UpdateUI. It is incremented on the calling side after
        /// the dispatcher call is issued.
        /// </summary>
        private long dispatcherCounter1 = 0;
        /// <summary>
        /// Counts dispatched UI updates. UpdateUI compares it with dispatcherCounter1 to choose
        /// between a full refresh and appending only the latest item.
        /// </summary>
        private long dispatcherCounter2 = 0;

        /// <summary>
        /// Null only for instances rebuilt by CreateFromLogAsync, which is why IsConnected, Dispose
        /// and CloseAsync test it before use.
        /// </summary>
        private readonly ILCPBBase _sensor;
        /// <summary>
        /// Writes the JSON snapshot and the log and chart files. It is also null for log-restored
        /// instances, so CloseAndDisposeLoggerAsync checks it.
        /// </summary>
        private SensorViewModelLoggingHelper<LCPBSensorViewModel> sensorViewModelLoggingHelper;
        /// <summary>
        /// Captured once from the sensor and handed to both calibration view models.
        /// </summary>
        private readonly SensorTypeModel sensorType;

        private readonly object _updateLock = new object();
        private DateTime _lastUpdate = DateTime.MinValue;
        private readonly TimeSpan _updateInterval = TimeSpan.FromMilliseconds(100);

        // JsonProperty
        [JsonProperty] private int sampleRate; // controls how many measurement values are shown at once in the logging and charting view. Set to the default here because the incoming measurement items are not yet polled and thus 0.
        /// <summary>
        /// Set when the instance is created and serialized with the snapshot; nothing in this class
        /// updates it afterwards.
        /// </summary>
        [JsonProperty] private DateTimeOffset timeStamp = DateTimeOffset.Now;

        /// <summary>
        /// Shared notification point for a lost connection. Child view models, the one-point wizard
        /// and the sensor's own connection-lost path all report through OnConnectionLost with this
        /// instance.
        /// </summary>
        public ConnectionLostHandler ConnectionLostHandler { get; set; } = new ConnectionLostHandler();

        /// <summary>
        /// Resolved through the DevExpress service lookup on every access and may be null, which is
        /// why each use goes through the null-conditional operator.
        /// </summary>
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
        private IDialogService DialogService => GetService<IDialogService>();


        [JsonProperty]
        public string ViewModelName => nameof(LCPBSensorViewModel);
        [JsonProperty]
        public string ViewName => "LCPBSensorView";

        [JsonProperty("name")]
        public string Name { get; private set; } = string.Empty;

        [JsonProperty("sensorNo")]
        public int SensorNo { get; }

        /// <summary>
        /// False for log-restored instances because they have no sensor.
        /// </summary>
        public bool IsConnected => _sensor != null && _sensor.IsConnected;
        public MeasurementModeModel MeasurementMode
        {
            // GetProperty/SetProperty store the value under the property's name taken from the
            // expression and raise PropertyChanged when it is set.
            get => GetProperty(() => MeasurementMode);
            set => SetProperty(() => MeasurementMode, value);
        }

        [JsonProperty]
        public LCPBPwmLimitViewModel PwmLimit
        {
            get => GetProperty(() => PwmLimit);
            set => SetProperty(() => PwmLimit, value);
        }

        public LCPBPwmViewModel UcPwmViewModel
        {
            get => GetProperty(() => UcPwmViewModel);
            set => SetProperty(() => UcPwmViewModel, value);
        }

        public LCPBLoggingViewModel<LCPBSensorMeasurementItem> LCPBLoggingViewModel
        {
            get => GetProperty(() => LCPBLoggingViewModel);
            set => SetProperty(() => LCPBLoggingViewModel, value);
        }

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        /// <summary>
        /// GetValue/SetValue keep the value in the base class's property store keyed by the
        /// caller's member name, so these one-line properties still notify the view.
        /// </summary>
        public StartStopButtonViewModel StartStopButtonViewModel { get => GetValue<StartStopButtonViewModel>(); set => SetValue(value); }
        public bool BtnSaveEnabled { get => GetValue<bool>(); set => SetValue(value); }
        public LCPBLiveChartViewModel UcLiveChartViewModel
        {
            get => GetProperty(() => UcLiveChartViewModel);
            set => SetProperty(() => UcLiveChartViewModel, value);
        }

        [JsonProperty("sensorMetaData")]public UcSensorDataViewModel SensorMetaData
        {
            get => GetProperty(() => SensorMetaData);
            set => SetProperty(() => SensorMetaData, value);
        }

        public LCPBMeasurementValuesViewModel LCPBMeasurementValuesViewModel
        {
            get => GetProperty(() => LCPBMeasurementValuesViewModel);
            set => SetProperty(() => LCPBMeasurementValuesViewModel, value);
        }

        public bool OnePointCalibrationIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        [JsonProperty]
        public LCPBCalibrationDataViewModel FactoryCalibrationData
        {
            get => GetValue<LCPBCalibrationDataViewModel>();
            set => SetValue(value);
        }

        [JsonProperty]
        public LCPBCalibrationDataViewModel CustomerCalibrationData
        {
            get => GetValue<LCPBCalibrationDataViewModel>();
            set => SetValue(value);
        }

        public SensorDevSettingsViewModel SensorDevSettings { get => GetValue<SensorDevSettingsViewModel>(); set => SetValue(value); }

        /// <summary>
        /// Hidden outside dev mode, which keeps its layout space, whereas DebugVisibility
        /// collapses; log-restored instances set it to Collapsed.
        /// </summary>
        public Visibility DevVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }


        public SensorSettingsViewModel SensorSettings
        {
            get => GetValue<SensorSettingsViewModel>();
            set => SetValue(value);
        }

        /// <summary>
        /// All four are visible for live sensors; CreateFromLogAsync collapses them for restored
        /// instances, which have no device.
        /// </summary>
        public Visibility SettingsTabVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility PwmLimitTabVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility PwmChartTabVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility LCPBTwoPointCalibrationViewVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public LCPBPwmCalibrationViewModel LCPBPwmCalibrationViewModel { get => GetValue<LCPBPwmCalibrationViewModel>(); set => SetValue(value); }
        public LCPBTwoPointCalibrationViewModel LCPBTwoPointCalibrationViewModel { get => GetValue<LCPBTwoPointCalibrationViewModel>(); set => SetValue(value); }

        public bool IsMeasurementStarted
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Re-raised with the settings view model's argument when the LCPB settings view model
        /// reports an output type change.
        /// </summary>
        public event EventHandler<string>? OutputTypeChanged;
        /// <summary>
        /// Raised only through the dispatcher in OnMeasurementStartedChanged, so handlers run on
        /// the UI thread; the argument is IsMeasurementStarted.
        /// </summary>
        public event EventHandler<bool>? MeasurementStartedChanged;

        /// <summary>
        /// Base constructor, also used when restoring the view model from log data
        /// </summary>
        /// <param name="sensorNo"></param>
        private LCPBSensorViewModel(int sensorNo)
        {
            // Sets defaults that both creation paths depend on. The restored path never assigns
            // UcPwmViewModel, SensorSettings or StartStopButtonViewModel, so these placeholders
            // keep them non-null. The public constructor replaces the calibration and settings
            // objects afterwards.
            DevVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;
            SettingsTabVisibility = Visibility.Visible;
            PwmLimitTabVisibility = Visibility.Visible;
            PwmChartTabVisibility = Visibility.Visible;
            LCPBTwoPointCalibrationViewVisibility = Visibility.Visible;
            UcPwmViewModel = new LCPBPwmViewModel(I18N.UcPwmChartTitle, "PWM", I18N.UcPwmChartMessage);
            SensorNo = sensorNo;
            FactoryCalibrationData = new LCPBCalibrationDataViewModel();
            CustomerCalibrationData = new LCPBCalibrationDataViewModel();
            SensorSettings = new SensorSettingsViewModel();
            StartStopButtonViewModel = new StartStopButtonViewModel();
        }
        /// <summary>
        /// Wires a live sensor, and the order matters. _sensor must be set before anything reads
        /// it, and sampleRate and SensorMetaData must exist before the logging view model is built
        /// from them. The connection-lost subscription and the first JSON snapshot come last, once
        /// every child view model exists.
        /// </summary>
        public LCPBSensorViewModel(ILCPBBase sensor, int sensorNo, ISettingsService settingsService) : this(sensorNo)
        {
            // A null sensor throws at once rather than failing later in the many handlers that
            // dereference _sensor.
            _sensor = sensor ?? throw new ArgumentNullException(nameof(sensor));

            // Copied before the logging view model below receives it as its sample count.
            sampleRate = _sensor.PollingInterval;

            sensorViewModelLoggingHelper = new SensorViewModelLoggingHelper<LCPBSensorViewModel>(settingsService,
                sensor.Name);

            UcLiveChartViewModel = new LCPBLiveChartViewModel();
            // Clearing the chart also clears the sensor's charting buffer and the chart file data.
            // Without this, a later full refresh in UpdateUI would read the old buffered items
            // again.
            UcLiveChartViewModel.ClearDataSourceEvent += () =>
            {
                _sensor.ClearMeasurementItems(SensorMeasurementItemServiceMode.Charting);
                sensorViewModelLoggingHelper.ClearMeasurementData(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
            };
            // Starts with the averaged series hidden; StartAsync and StopAsync later set it from
            // EnableChartAVG.
            UcLiveChartViewModel.SeriesVisibility(false);

            sensorType = _sensor.SensorType;

            MeasurementMode = _sensor.MeasurementMode;
            PwmLimit = new LCPBPwmLimitViewModel(_sensor.PwmLimit, true);

            // Replaces the empty placeholders from the base constructor with view models bound to
            // the sensor.
            FactoryCalibrationData = new LCPBCalibrationDataViewModel(CalibrationType.Factory, _sensor, false);
            CustomerCalibrationData = new LCPBCalibrationDataViewModel(CalibrationType.Customer, _sensor, false);

            SensorMetaData = UcSensorDataViewModel.Create(sensor);
            // The displayed and serialized Name comes from the metadata, not directly from the
            // sensor argument.
            Name = SensorMetaData.SensorName;

            // Measurements are started and stopped only through the start/stop button's events.
            StartStopButtonViewModel.Started += StartAsync;
            StartStopButtonViewModel.Stopped += StopAsync;

            LCPBLoggingViewModel = new LCPBLoggingViewModel<LCPBSensorMeasurementItem>(SensorMetaData, sampleRate);
            // Same pairing as the chart: clearing the logging view also drops the sensor's logging
            // buffer and the logged file data.
            LCPBLoggingViewModel.ClearDataSourceEvent += () =>
            {
                _sensor.ClearMeasurementItems(SensorMeasurementItemServiceMode.Logging);
                sensorViewModelLoggingHelper.ClearMeasurementData(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);
            };
            LCPBPwmCalibrationViewModel = new LCPBPwmCalibrationViewModel(sensor, sensorType, PwmLimit);
            // The handler passes the reload to the thread pool and does not await it, so the
            // calibration view model raising the event continues at once. The two-point
            // calibration, dev settings and settings events below use the same pattern.
            LCPBPwmCalibrationViewModel.ReloadSensorMetaDataEvent += async (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };
            // Child view models only report the loss; the central handler is notified with this
            // view model as the source.
            LCPBPwmCalibrationViewModel.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };

            LCPBTwoPointCalibrationViewModel = new LCPBTwoPointCalibrationViewModel(sensor, sensorType);
            LCPBTwoPointCalibrationViewModel.ReloadSensorMetaDataEvent += async (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };
            LCPBTwoPointCalibrationViewModel.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };

            LCPBMeasurementValuesViewModel = new LCPBMeasurementValuesViewModel(AppMode.IsDevMode);

            SensorDevSettings = new SensorDevSettingsViewModel(sensor);
            SensorDevSettings.SensorDataChanged += (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };

            // Sensor-specific settings content, hosted inside the generic settings view model.
            var sensorSettingsDataVm = new LCPBSensorSettingsViewModel(_sensor);

            SensorSettings = new SensorSettingsViewModel(sensor, sensorSettingsDataVm);
            SensorSettings.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };
            SensorSettings.SaveSettingsFinished += (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };

            // The forwarding is wired only when the hosted settings view model is the LCPB
            // variant; otherwise OutputTypeChanged is never raised.
            if(SensorSettings.UcSensorSettingsSensorSettingBaseViewModel is LCPBSensorSettingsViewModel lcpbSensorSettings)
            {
                lcpbSensorSettings.OutputTypeChanged += (s, e) =>
                {
                    OutputTypeChanged?.Invoke(this, e);
                };
            }

            // Controls are enabled only after all handlers are attached. StartAsync and
            // OnConnectionLostAsync disable them again.
            LCPBPwmCalibrationViewModel.EnableButtons(true);
            LCPBTwoPointCalibrationViewModel.EnableButtons(true);
            OnePointCalibrationIsEnabled = true;
            StartStopButtonViewModel.StartStopButtonIsEnabled = true;

            // Subscribed last, after every member used by OnConnectionLostAsync exists; Dispose
            // removes the subscription.
            _sensor.ConnectionLostEvent += OnSensorConnectionLost;
            // Writes the initial snapshot. StartAsync and ReloadSensorMetaDataAsync rewrite it
            // when the polling interval or device data may have changed.
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);
        }

        /// <summary>
        /// Rebuilds a display-only instance from saved files without a sensor. The JSON snapshot
        /// supplies number, name, sample rate, metadata, PWM limit and both calibration sets, and
        /// the log and chart files supply the measurement items. Any failure propagates to the
        /// caller.
        /// </summary>
        public static async Task<LCPBSensorViewModel> CreateFromLogAsync(SensorViewModelLoggingFileResult sensorViewModelLoggingFileResult)
        {
            try
            {

                // Retrieve all important data to restore the viewmodel form log data and upon which suitable objects can be created.
                var jsonObject = SensorViewModelLoggingHelperStatic.GetModelData(sensorViewModelLoggingFileResult.VmFileName);

                // A null snapshot aborts the restore with ArgumentNullException before any field
                // is read.
                if (jsonObject == null) throw new ArgumentNullException(nameof(jsonObject));

                var sensorNo = SensorViewModelLoggingHelperStatic.GetSensorNo(jsonObject);
                var sampleRate = SensorViewModelLoggingHelperStatic.GetSampleRate(jsonObject);
                var name = SensorViewModelLoggingHelperStatic.GetSensorName(jsonObject);
                var sensorMetaData = SensorViewModelLoggingHelperStatic.GetMetaData(jsonObject);

                // A missing key, a JSON null or a null deserializer result all fall back to a
                // default PwmLimitModel.
                var pwmLimitJson = jsonObject.ContainsKey("pwmLimit") ? jsonObject["pwmLimit"]?.ToString() : null;
                PwmLimitModel pwmLimitModel = pwmLimitJson != null
                    ? JsonConvert.DeserializeObject<PwmLimitModel>(pwmLimitJson) ?? new PwmLimitModel()
                    : new PwmLimitModel();
                var pwmLimit = new LCPBPwmLimitViewModel(pwmLimitModel, true);

                var customerCalibrationDataJson = jsonObject.ContainsKey("customerCalibrationData") ? jsonObject["customerCalibrationData"]?.ToString() : null;
                // First deserializes the whole calibration object; the block below then overwrites
                // its calibration values from the nested calibrationData entry.
                LCPBCalibrationDataViewModel customerCalibrationDataModel = customerCalibrationDataJson != null
                    ? JsonConvert.DeserializeObject<LCPBCalibrationDataViewModel>(customerCalibrationDataJson) ?? new LCPBCalibrationDataViewModel()
                    : new LCPBCalibrationDataViewModel();
                if (customerCalibrationDataJson != null)
                {

                    if (jsonObject.TryGetValue("customerCalibrationData", out var customerCalibrationData)) // extract calibration data from the calibration data json (for missing values)
                    {
                        // Parsed again as a plain dictionary to reach the nested calibrationData
                        // value, independent of how LCPBCalibrationDataViewModel deserializes
                        // itself.
                        var customerCalibrationDataDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(customerCalibrationData?.ToString() ?? string.Empty) ??
                                                       new Dictionary<string, object>();

                        if (customerCalibrationDataDictionary.TryGetValue("calibrationData",
                                out var customerCalibrationDataString))
                        {
                            var customerCalibrationDataToStr = customerCalibrationDataString?.ToString() ?? string.Empty;

                            // A JSON null under calibrationData still calls SetCalibrationData,
                            // with empty calibration data. A missing calibrationData key skips the
                            // call and keeps what the first deserialization produced.
                            var customerCalibrationDataData = customerCalibrationDataString == null
                                ? new LCPB_CalibrationData()
                                : JsonConvert.DeserializeObject<LCPB_CalibrationData>(customerCalibrationDataToStr) ?? new LCPB_CalibrationData();
                            customerCalibrationDataModel.SetCalibrationData(customerCalibrationDataData);
                        }
                    }
                }

                // Same two-stage restore as the customer calibration data above.
                var factoryCalibrationDataJson = jsonObject.ContainsKey("factoryCalibrationData") ? jsonObject["factoryCalibrationData"]?.ToString() : null;
                var factoryCalibrationDataModel = factoryCalibrationDataJson != null
                    ? JsonConvert.DeserializeObject<LCPBCalibrationDataViewModel>(factoryCalibrationDataJson) ??
                      new LCPBCalibrationDataViewModel()
                    : new LCPBCalibrationDataViewModel();
                if (factoryCalibrationDataJson != null)
                {
                    if (jsonObject.TryGetValue("factoryCalibrationData", out var factoryCalibrationData)) // extract calibration data from the calibration data json (for missing values)
                    {
                        var factoryCalibrationDataDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(factoryCalibrationData.ToString() ?? string.Empty) ??
                                                       new Dictionary<string, object>();

                        if (factoryCalibrationDataDictionary.TryGetValue("calibrationData",
                                out var factoryCalibrationDataString))
                        {
                            var factoryCalibrationDataToStr = factoryCalibrationDataString?.ToString() ?? string.Empty;

                            var factoryCalibrationDataData = factoryCalibrationDataString == null
                                ? new LCPB_CalibrationData()
                                : JsonConvert.DeserializeObject<LCPB_CalibrationData>(factoryCalibrationDataToStr) ?? new LCPB_CalibrationData();
                            factoryCalibrationDataModel.SetCalibrationData(factoryCalibrationDataData);
                        }
                    }
                }

                // The log and chart files are parsed in parallel on the thread pool. Each lambda
                // assigns its captured list, and both lists are read only after WhenAll completes.
                var logItems = new List<LCPBSensorMeasurementItem>();
                var logTask = Task.Run(() => logItems = sensorViewModelLoggingFileResult.LogFileName.ToMeasurementItems<LCPBSensorMeasurementItem>());

                var chartItems = new List<LCPBSensorMeasurementItem>();
                var chartTask = Task.Run(() => chartItems = sensorViewModelLoggingFileResult.ChartFileName.ToMeasurementItems<LCPBSensorMeasurementItem>());

                Task[] taskArray = [logTask, chartTask];

                await Task.WhenAll(taskArray);

                // Uses the private constructor, so _sensor and the logging helper stay null. The
                // initializers overwrite the constructor's visible tabs with Collapsed and supply
                // the restored data, with the logging view enabled from the start.
                var result =
                    new LCPBSensorViewModel(sensorNo)
                    {
                        Name = name ?? string.Empty,
                        SensorMetaData = sensorMetaData,
                        DevVisibility = Visibility.Collapsed,
                        SettingsTabVisibility = Visibility.Collapsed,
                        PwmLimitTabVisibility = Visibility.Collapsed,
                        PwmChartTabVisibility = Visibility.Collapsed,
                        LCPBTwoPointCalibrationViewVisibility = Visibility.Collapsed,
                        LCPBLoggingViewModel = new LCPBLoggingViewModel<LCPBSensorMeasurementItem>(sensorMetaData, sampleRate) { Enable = true },
                        UcLiveChartViewModel = new LCPBLiveChartViewModel(),
                        FactoryCalibrationData = factoryCalibrationDataModel,
                        CustomerCalibrationData = customerCalibrationDataModel,
                        PwmLimit = pwmLimit
                    };

                // The restored items are loaded in one call each, after the instance and its child
                // view models exist.
                result.LCPBLoggingViewModel.UpdateLoggingData(logItems);
                result.UcLiveChartViewModel.SeriesVisibility(false);
                result.UcLiveChartViewModel.UpdateChartData(chartItems);

                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// async void adapter so the awaited teardown matches the sensor's parameterless event
        /// signature.
        /// </summary>
        private async void OnSensorConnectionLost() => await OnConnectionLostAsync();

        /// <summary>
        /// Tears down after a lost connection. A failed disconnect is ignored so cleanup continues,
        /// and the log files are closed and the helper disposed. Calibration, settings and
        /// start/stop controls are then locked, while the logging view is re-enabled. Finally, the
        /// central handler and MeasurementStartedChanged report the new state.
        /// </summary>
        private async Task OnConnectionLostAsync()
        {
            try
            {
                await _sensor.DisconnectAsync();
            }
            catch
            {
                // ignored
            }

            await CloseAndDisposeLoggerAsync();

            LCPBPwmCalibrationViewModel.EnableButtons(false);
            LCPBTwoPointCalibrationViewModel.EnableButtons(false);
            OnePointCalibrationIsEnabled = false;
            StartStopButtonViewModel.StartStopButtonIsEnabled = false;
            LCPBLoggingViewModel.Enable = true;
            SensorSettings.UcIsEnabled = false;
            ConnectionLostHandler.OnConnectionLost(this);

            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();
        }

        #region logging and events

        /// <summary>
        /// Closes the chart file before the log file, then disposes the helper. Any exception is
        /// swallowed, so the disconnect, dispose and close paths that call it continue.
        /// </summary>
        private async Task CloseAndDisposeLoggerAsync()
        {
            try
            {
                if (sensorViewModelLoggingHelper != null)
                {
                    await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
                    await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);
                    sensorViewModelLoggingHelper.Dispose();
                }
            }
            catch
            {
            }
        }

        private void OnMeasurementStartedChanged()
        {
            // If no dispatcher service is available, the event is not raised at all.
            DispatcherService?.Invoke(() => MeasurementStartedChanged?.Invoke(this, IsMeasurementStarted));
        }

        /// <summary>
        /// The order matters. sampleRate is refreshed before the snapshot is written, and files are
        /// opened before UpdateUI is subscribed so appended samples have a destination. Averaging
        /// is configured before polling starts, and the handler is attached before polling is
        /// enabled so the first poll reaches it.
        /// </summary>
        private async Task StartAsync()
        {
            sampleRate = _sensor.PollingInterval;
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);

            await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(true, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
            await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(true, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);

            // Locks logging, calibration, dev settings and settings editing for the duration of
            // the measurement; StopAsync unlocks the same set.
            LCPBLoggingViewModel.Enable = false;
            OnePointCalibrationIsEnabled = false;
            SensorDevSettings.IsDevEnabled = false;
            SensorSettings.UcIsEnabled = false;
            LCPBPwmCalibrationViewModel.EnableButtons(false);
            LCPBTwoPointCalibrationViewModel.EnableButtons(false);
            _sensor.EnableAveraging(SensorDevSettings.EnableChartAVG);
            _sensor.SetAvgWindowSize(SensorDevSettings.WindowSize);

            _sensor.PollingFinishedEvent += UpdateUI;
            await _sensor.EnablePollingAsync(true);
            // The averaged series follows the dev setting at start. The property change
            // notification makes bindings re-read the chart view model.
            UcLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            RaisePropertiesChanged(nameof(UcLiveChartViewModel));

            IsMeasurementStarted = true;
            OnMeasurementStartedChanged();
        }

        /// <summary>
        /// Stops polling before detaching UpdateUI, then closes the files on the thread pool
        /// without awaiting. Controls are therefore unlocked at once, while closing may still be
        /// running.
        /// </summary>
        private async Task StopAsync()
        {
            await _sensor.EnablePollingAsync(false);
            _sensor.PollingFinishedEvent -= UpdateUI;

            _ = Task.Run(async () =>
            {
                await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
                await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);
            });

            LCPBLoggingViewModel.Enable = true;
            OnePointCalibrationIsEnabled = true;
            SensorDevSettings.IsDevEnabled = true;
            SensorSettings.UcIsEnabled = true;
            LCPBPwmCalibrationViewModel.EnableButtons(true);
            LCPBTwoPointCalibrationViewModel.EnableButtons(true);
            UcLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            RaisePropertiesChanged(nameof(UcLiveChartViewModel));

            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();
        }

        /// <summary>
        /// Handles each polling-finished event. The duty cycle is read once up front so the PWM
        /// chart and its label use the same value. File appends go to the thread pool, and
        /// everything touching bound properties runs through the dispatcher.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                int dutyCycle = Convert.ToInt32(_sensor.SensorMeasurementItem.DutyCycle);
                float percentageMeasurement = (float)_sensor.SensorMeasurementItem.PercentageMeasurement;

                // The appends are fire-and-forget. They read the sensor's current items when the
                // task runs, not when it was queued.
                _ = Task.Run(() =>
                {
                    sensorViewModelLoggingHelper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log, _sensor.ActualLoggingSensorMeasurementItem);
                    sensorViewModelLoggingHelper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart, _sensor.ActualLiveChartSensorMeasurementItem);
                });
                // If DispatcherService is null, the whole UI update is skipped, but
                // dispatcherCounter1 still increments below. The next dispatched update then takes
                // the full-refresh branch.
                DispatcherService?.Invoke(() =>
                {
                    LCPBMeasurementValuesViewModel.DataViewModel = _sensor.SensorMeasurementItem;

                    if (SensorDevSettings.DisableCharts == false)
                    {
                        var frequency = PwmHelper.Frequencies.Hz1000;
                        // Rebuilt every cycle from the current duty cycle at a fixed frequency and
                        // copied into a new ObservableCollection, so assigning Data replaces the
                        // chart's source rather than mutating it.
                        var pwmDataPoints = PwmHelper.CalculatePwmDataPoints(dutyCycle, frequency, 4);
                        var dataToUpdate = new System.Collections.ObjectModel.ObservableCollection<PwmDataPointModel>();
                        foreach (var item in pwmDataPoints)
                        {
                            dataToUpdate.Add(item);
                        }
                        UcPwmViewModel.Data = dataToUpdate;

                        // Inverts the frequency enum's integer value and scales it by one million;
                        // the label shows the result truncated to int. For example, an integer
                        // value of 250 would give 4000.
                        var period = 1.0 / (int)frequency * 1000000.0;
                        UcPwmViewModel.ChartLabel =
                            $"PWM (Measurement Mode: {_sensor.MeasurementMode.Name()}; Duty cycle: {dutyCycle}%; Frequency: {(int)period}Hz)";

                        // Both calibration views receive the live sample only while charts are
                        // enabled.
                        LCPBPwmCalibrationViewModel.UpdateActualMeasurementValue(_sensor.SensorMeasurementItem);
                        LCPBTwoPointCalibrationViewModel.UpdateActualMeasurementValue(_sensor.SensorMeasurementItem);
                    }

                    // Chooses between a full refresh and an incremental append. With both counters
                    // at 0, the else branch runs and counter2 becomes 1; counter1 then becomes 1
                    // below, so regular cycles stay in the else branch. If counter1 has run ahead,
                    // say 5 against 3, all items are reloaded and counter2 becomes 6, matching
                    // counter1 after its increment.
                    if (dispatcherCounter1 > dispatcherCounter2)
                    {
                        dispatcherCounter2 = dispatcherCounter1;
                        dispatcherCounter2++;
                        if (SensorDevSettings.DisableCharts == false)
                        {
                            // The full refresh pushes every buffered chart and logging item.
                            UcLiveChartViewModel.UpdateChartData(_sensor.AllLiveChartSensorMeasurementItems);
                        }

                        if (SensorDevSettings.DisableDataRecorder == false)
                        {
                            LCPBLoggingViewModel.UpdateLoggingData(_sensor.AllLoggingSensorMeasurementItems);
                        }
                    }
                    else
                    {
                        dispatcherCounter2++;
                        if (SensorDevSettings.DisableCharts == false)
                        {
                            // The incremental path pushes only the latest item.
                            UcLiveChartViewModel.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem);
                        }

                        if (SensorDevSettings.DisableDataRecorder == false)
                        {
                            LCPBLoggingViewModel.UpdateLoggingData(_sensor.ActualLoggingSensorMeasurementItem);
                        }
                    }
                });
                // Incremented after the dispatcher call has been issued, so every cycle is counted
                // even when no UI update ran.
                dispatcherCounter1++;
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Re-reads the device, then copies mode, metadata text, calibration data and PWM limits
        /// into the bound view models. Null calibration data from the sensor leaves the previous
        /// values in place. It is called from thread-pool tasks and after the one-point wizard, and
        /// it ends by rewriting the JSON snapshot with the reloaded values.
        /// </summary>
        private async Task ReloadSensorMetaDataAsync()
        {
            await _sensor.ReloadSensorMetaDataAsync();

            MeasurementMode = _sensor.MeasurementMode;
            SensorMetaData.MeasurementMode = MeasurementMode.Name();
            if (_sensor.FactoryCalibrationData != null)
                FactoryCalibrationData.SetCalibrationData(_sensor.FactoryCalibrationData);
            if (_sensor.CustomerCalibrationData != null)
                CustomerCalibrationData.SetCalibrationData(_sensor.CustomerCalibrationData);

            // Copied field by field so the existing PwmLimit instance, which
            // LCPBPwmCalibrationViewModel received in the constructor, keeps the same reference.
            PwmLimit.Lower = _sensor.PwmLimit.Lower;
            PwmLimit.Upper = _sensor.PwmLimit.Upper;

            // The only call in this method that is marshalled to the UI thread; the arguments are
            // passed as upper, then lower.
            DispatcherService?.Invoke(() =>
            {
                LCPBPwmCalibrationViewModel.SetUpperLower(PwmLimit.Upper, PwmLimit.Lower);
            });

            SensorSettings.OnReloadData();
            sampleRate = _sensor.PollingInterval;
            await SensorDevSettings.FactoryCalibrationValues.ReloadCalibrationDataAsync();
            await SensorDevSettings.CustomCalibrationValues.ReloadCalibrationDataAsync();

            // Raised explicitly because several of these objects were changed in place rather than
            // replaced.
            RaisePropertiesChanged([
                nameof(MeasurementMode),
                nameof(PwmLimit),
                nameof(LCPBPwmCalibrationViewModel),
                nameof(LCPBTwoPointCalibrationViewModel),
                nameof(FactoryCalibrationData),
                nameof(CustomerCalibrationData)
                ]);
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);
        }
        #endregion


        #region public commands

        /// <summary>
        /// Creates a new AsyncCommand on every get; the command parameter selects the calibration
        /// set.
        /// </summary>
        public ICommand OpenOnePointCalibrationWizard
        {
            get => new AsyncCommand<string>(
                (s) => windowOpenOnePointCalibrationWizard(s));
        }

        #endregion

        #region private commands

        private async Task windowOpenOnePointCalibrationWizard(string calibrationType)
        {
            // Only the exact string Factory selects factory calibration; any other value,
            // including null, falls back to Customer.
            var selectedCalibrationType =
                calibrationType switch
                {
                    "Factory" => CalibrationType.Factory,
                    "Customer" => CalibrationType.Customer,
                    _ => CalibrationType.Customer
                };
            var viewModel = new LCPBOnePointCalibrationWizardViewModel(_sensor, isStandAloneWizard: false, calibrationType: selectedCalibrationType);
            viewModel.ConnectionLostHandler.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };

            // The DevExpress ShowDialog call returns when the dialog closes, so the reload below
            // picks up what the wizard wrote. With no dialog service, the reload runs at once.
            DialogService?.ShowDialog(
               Array.Empty<UICommand>(),
               $"One Point {selectedCalibrationType}-Calibration",
               "LCPBOnePointCalibrationWizardView",
               viewModel);

            await ReloadSensorMetaDataAsync();
        }
        #endregion

        /// <summary>
        /// Collapsed rather than Hidden outside dev mode, unlike DevVisibility. It is computed on
        /// each read and never raises a change notification.
        /// </summary>
        public Visibility DebugVisibility
        {
            get
            {
                if (AppMode.IsDevMode == true)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Detaches both sensor handlers synchronously, then closes and disposes the logger on the
        /// thread pool without waiting. Dispose therefore returns before the files are closed.
        /// </summary>
        public void Dispose()
        {
            if (_sensor != null)
            {
                _sensor.PollingFinishedEvent -= UpdateUI;
                _sensor.ConnectionLostEvent -= OnSensorConnectionLost;
            }

            _ = Task.Run(async () =>
            {
                await CloseAndDisposeLoggerAsync();
            });
        }

        /// <summary>
        /// Unlike Dispose, this awaits disconnecting and closing the files before reporting the
        /// measurement as stopped.
        /// </summary>
        public async Task CloseAsync()
        {
            if (_sensor != null)
            {
                await _sensor.DisconnectAsync();
            }

            await CloseAndDisposeLoggerAsync();

            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();
        }
    }
}
