/*
 * Wraps one connected XCRX-family sensor for the UI, or rebuilds a read-only view of a recorded
 * session from log files. The public constructor builds the chart, logging, settings, calibration
 * and switch child view models, and wires their events back to the sensor and the logging helper.
 * StartAsync opens the chart and log files, subscribes UpdateUI to the sensor's polling event and
 * enables polling. Each poll then queues a file append on _appendTask and pushes new values to the
 * charts through the dispatcher. StopAsync, CloseAsync, Dispose and the connection-lost path all
 * drain _appendTask before the files are closed.
 */
using ControlSoftware.Helper;
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.Interfaces;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace ControlSoftware.ViewModels.XCRX
{
    /// <summary>
    /// With opt-in serialization, Json.NET writes only the members marked [JsonProperty]: the name
    /// and type strings, timeStamp, sampleRate, Name, SensorMetaData and SensorNo.
    /// CreateSensorViewModelJson is called on this instance at construction, at StartAsync and
    /// after a metadata reload.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class XCRXSensorViewModel : ViewModelBase, ISensorViewModel, IDisposable
    {
        // =================================================================================
        // Private Fields
        // =================================================================================

        private readonly IXCRX_Base _sensor;
        /// <summary>
        /// The first counter is incremented on the polling thread after each UpdateUI dispatch, and
        /// the second inside the dispatched action. UpdateUI compares them to decide between
        /// appending one chart point and redrawing whole series.
        /// </summary>
        private long dispatcherCounter1;
        private long dispatcherCounter2;
        /// <summary>
        /// Owns the per-sensor chart and log files and the view-model JSON. It is created only by
        /// the sensor constructor, so it stays null for instances built by CreateFromLogAsync.
        /// </summary>
        private SensorViewModelLoggingHelper<XCRXSensorViewModel> sensorViewModelLoggingHelper;

        /// <summary>
        /// Set once when the object is created and serialized with the view-model JSON.
        /// </summary>
        [JsonProperty]
        private DateTimeOffset timeStamp = DateTimeOffset.Now;

        private readonly object _updateLock = new object();
        private DateTime _lastUpdate = DateTime.MinValue;
        private readonly TimeSpan _updateInterval = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Looked up through GetService on every access. It can be null, and then neither the UI
        /// update nor MeasurementStartedChanged runs.
        /// </summary>
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();

        /// <summary>
        /// The connection-lost lambda is kept in a field so Dispose can unsubscribe the exact same
        /// delegate instance.
        /// </summary>
        private ConnectionLost _onConnectionLost;
        /// <summary>
        /// Chain of pending file appends. Each poll adds a continuation, so the writes run one at a
        /// time in poll order. Anything that closes the log files awaits this task first so no
        /// append hits a closed file.
        /// </summary>
        private Task _appendTask = Task.CompletedTask;

        // =================================================================================
        // Public Properties
        // =================================================================================

        /// <inheritdoc/>
        [JsonProperty]
        public string ViewModelName => "XCRXSensorViewModel";

        /// <inheritdoc/>
        [JsonProperty]
        public string ViewName => "XCRXSensorView";

        /// <summary>
        /// Copied from the sensor's PollingInterval in the constructor, in StartAsync and in
        /// ReloadSensorMetaDataAsync. It is refreshed before each JSON write so the file records
        /// the current rate.
        /// </summary>
        [JsonProperty]
        private int sampleRate;

        /// <summary>
        /// Always false for instances rebuilt from a log, because those have no sensor.
        /// </summary>
        public bool IsConnected => _sensor != null && _sensor.IsConnected;

        /// <inheritdoc/>
        public ConnectionLostHandler ConnectionLostHandler { get; set; } = new ConnectionLostHandler();

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        public StartStopButtonViewModel StartStopButtonViewModel { get => GetValue<StartStopButtonViewModel>(); set => SetValue(value); }

        public bool BtnSaveEnabled { get => GetValue<bool>(); set => SetValue(value); }

        [JsonProperty("name")]
        public string Name { get; private set; } = string.Empty;

        /// <inheritdoc/>
        [JsonProperty("sensorMetaData")]
        public UcSensorDataViewModel SensorMetaData
        {
            get => GetProperty(() => SensorMetaData);
            set => SetProperty(() => SensorMetaData, value);
        }

        /// <inheritdoc/>
        [JsonProperty("sensorNo")]
        public int SensorNo { get; }

        public XCRXLoggingViewModel<XCRXSensorMeasurementItem> XCRXLoggingViewModel
        {
            get => GetProperty(() => XCRXLoggingViewModel);
            set => SetProperty(() => XCRXLoggingViewModel, value);
        }

        public XCRXLiveChartViewModel XCRXLiveChartViewModel
        {
            get => GetProperty(() => XCRXLiveChartViewModel);
            set => SetProperty(() => XCRXLiveChartViewModel, value);
        }

        public XCRXRCLiveChartViewModel XCRXRCLiveChartViewModel
        {
            get => GetProperty(() => XCRXRCLiveChartViewModel);
            set => SetProperty(() => XCRXRCLiveChartViewModel, value);
        }

        public Visibility RCLiveChartVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public XCRXRCCloudeLiveChartViewModel XCRXRCCloudeLiveChartViewModel
        {
            get => GetProperty(() => XCRXRCCloudeLiveChartViewModel);
            set => SetProperty(() => XCRXRCCloudeLiveChartViewModel, value);
        }

        public Visibility RCCloudeLiveChartVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public XCRXMeasurementValuesViewModel XCRXMeasurementValuesViewModel
        {
            get => GetProperty(() => XCRXMeasurementValuesViewModel);
            set => SetProperty(() => XCRXMeasurementValuesViewModel, value);
        }

        public SensorDevSettingsViewModel SensorDevSettings { get => GetValue<SensorDevSettingsViewModel>(); set => SetValue(value); }

        public Visibility DevVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public SensorSettingsViewModel SensorSettings { get => GetValue<SensorSettingsViewModel>(); set => SetValue(value); }

        public Visibility SettingsTabVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public bool IsMeasurementStarted { get => GetValue<bool>(); set => SetValue(value); }

        public Visibility QCRACatFountainVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        // QCRA

        public Visibility QCRARCLiveChartLabJackVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public QCRARCLiveChartLabJackViewModel QCRARCLiveChartLabJackViewModel { get => GetValue<QCRARCLiveChartLabJackViewModel>(); set => SetValue(value); }

        public Visibility QCRACatFountainV2Visibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public QCRACatFountainV2ViewModel QCRACatFountainV2ViewModel { get => GetValue<QCRACatFountainV2ViewModel>(); set => SetValue(value); }

        public Visibility XCRXTwoPointCalibrationTabVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public XCRXTwoPointCalibrationViewModel XCRXTwoPointCalibrationViewModel { get => GetValue<XCRXTwoPointCalibrationViewModel>(); set => SetValue(value); }

        public XCRXSwitchesViewModel XCRXSwitchesViewModel { get => GetValue<XCRXSwitchesViewModel>(); set => SetValue(value); }

        /// <inheritdoc/>
        public event EventHandler<string> OutputTypeChanged;

        /// <inheritdoc/>
        public event EventHandler<bool> MeasurementStartedChanged;

        // =================================================================================
        // Public Constructors
        // =================================================================================

        public XCRXSensorViewModel(IXCRX_Base sensor, int sensorNo, ISettingsService settingsService) : this(sensorNo)
        {
            // The chained constructors have already run by this point. They set SensorNo, the dev
            // and settings visibilities and a new StartStopButtonViewModel, which the Started and
            // Stopped hookups below rely on.
            _sensor = sensor ?? throw new ArgumentNullException(nameof(sensor));

            // The async lambda makes this handler fire-and-forget from the sensor's point of view.
            // Any exception thrown after the first await inside OnConnectionLostAsync is not seen
            // by the sensor that raised the event.
            _sensor.ConnectionLostEvent += _onConnectionLost = async () =>
            {
                await OnConnectionLostAsync();
            };

            sampleRate = _sensor.PollingInterval;

            // Must be created before the chart and logging ClearDataSourceEvent handlers, which
            // call it.
            sensorViewModelLoggingHelper = new SensorViewModelLoggingHelper<XCRXSensorViewModel>(settingsService, sensor.Name);

            // charts

            XCRXLiveChartViewModel = new XCRXLiveChartViewModel(sensor.SensorType.SensorType);
            // Clearing the chart drops the sensor's buffered charting items and the helper's chart
            // data. The logging handler below clears the log counterparts instead.
            XCRXLiveChartViewModel.ClearDataSourceEvent += () =>
            {
                _sensor.ClearMeasurementItems(SensorMeasurementItemServiceMode.Charting);
                sensorViewModelLoggingHelper.ClearMeasurementData(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
            };
            // The average series starts hidden and only becomes visible once EnableChartAVG is
            // switched on.
            XCRXLiveChartViewModel.SeriesVisibility(false);

            XCRXRCLiveChartViewModel = new XCRXRCLiveChartViewModel(sensor.SensorType.SensorType);
            XCRXRCLiveChartViewModel.SeriesVisibility(false);

            // For sensor types other than the three listed, the property is assigned its own
            // current value. That value is whatever the base class holds for an unset Visibility
            // property.
            RCLiveChartVisibility = sensor.SensorType.SensorType switch
            {
                SensorType.LCRX => Visibility.Collapsed,
                SensorType.QCRA => Visibility.Visible,
                SensorType.QCRX => Visibility.Visible,
                _ => RCLiveChartVisibility
            };

            XCRXRCCloudeLiveChartViewModel = new XCRXRCCloudeLiveChartViewModel(sensor.SensorType.SensorType);
            XCRXRCCloudeLiveChartViewModel.SeriesVisibility(false);

            RCCloudeLiveChartVisibility = sensor.SensorType.SensorType switch
            {
                SensorType.LCRX => Visibility.Collapsed,
                SensorType.QCRA => Visibility.Visible,
                SensorType.QCRX => Visibility.Visible,
                _ => RCCloudeLiveChartVisibility
            };

            // meta data
            SensorMetaData = UcSensorDataViewModel.Create(sensor);
            // The display name comes from the metadata view model rather than directly from the
            // sensor.
            Name = SensorMetaData.SensorName;

            // buttons
            StartStopButtonViewModel.Started += StartAsync;
            // Started and Stopped are wired to StartAsync and StopAsync, so the start/stop button
            // is the only path shown here that begins or ends polling.
            StartStopButtonViewModel.Stopped += StopAsync;

            // logging
            XCRXLoggingViewModel = new XCRXLoggingViewModel<XCRXSensorMeasurementItem>(SensorMetaData, sampleRate);
            // Clears the sensor's buffered logging items and the helper's log data, mirroring the
            // chart handler above but for the Log type.
            XCRXLoggingViewModel.ClearDataSourceEvent += () =>
            {
                _sensor.ClearMeasurementItems(SensorMeasurementItemServiceMode.Logging);
                sensorViewModelLoggingHelper.ClearMeasurementData(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);
            };

            // measurement values
            XCRXMeasurementValuesViewModel = new XCRXMeasurementValuesViewModel(sensor.SensorType.SensorType);

            // Only QCRX sensors get the LabJack chart and the cat-fountain views. Every other type
            // collapses all three panels in the else branch.
            if (sensor.SensorType.SensorType == SensorType.QCRX)
            {
                QCRARCLiveChartLabJackViewModel = new QCRARCLiveChartLabJackViewModel(settingsService, _sensor);

                // Inside this branch the type is always QCRX, so the switch yields Visible.
                QCRACatFountainVisibility = sensor.SensorType.SensorType switch
                {
                    SensorType.LCRX => Visibility.Collapsed,
                    SensorType.QCRA => Visibility.Collapsed,
                    SensorType.QCRX => Visibility.Visible,
                    _ => QCRACatFountainVisibility
                };

                // The V2 view model is only created in dev mode. Otherwise it stays null, which is
                // why UpdateUI, Dispose and CloseAsync reach it through ?.
                if (AppMode.IsDevMode)
                {
                    QCRACatFountainV2ViewModel = new QCRACatFountainV2ViewModel(settingsService, _sensor);

                    QCRACatFountainV2Visibility = sensor.SensorType.SensorType switch
                    {
                        SensorType.LCRX => Visibility.Collapsed,
                        SensorType.QCRA => Visibility.Collapsed,
                        SensorType.QCRX => Visibility.Visible,
                        _ => QCRACatFountainV2Visibility
                    };
                }
                else
                {
                    // Outside dev mode the V2 panel is collapsed and no V2 view model exists.
                    QCRACatFountainV2Visibility = Visibility.Collapsed;
                }

                QCRARCLiveChartLabJackVisibility = sensor.SensorType.SensorType switch
                {
                    SensorType.LCRX => Visibility.Collapsed,
                    SensorType.QCRA => Visibility.Collapsed,
                    SensorType.QCRX => Visibility.Visible,
                    _ => QCRARCLiveChartLabJackVisibility
                };
            }
            else
            {
                // For non-QCRX sensors the three QCRA-related panels are collapsed.
                QCRACatFountainVisibility = Visibility.Collapsed;
                QCRACatFountainV2Visibility = Visibility.Collapsed;
                QCRARCLiveChartLabJackVisibility = Visibility.Collapsed;
            }

            // calibration

            XCRXTwoPointCalibrationViewModel = new XCRXTwoPointCalibrationViewModel(sensor, sensor.SensorType);

            // Calibration changes sensor values, so the metadata is reloaded on the thread pool.
            // Task.Run keeps the event raiser from waiting, and the returned task is discarded.
            XCRXTwoPointCalibrationViewModel.ReloadSensorMetaDataEvent += (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };

            // A lost connection during calibration goes straight to the shared handler. It does
            // not pass through OnConnectionLostAsync, so the logger is not closed on this path.
            XCRXTwoPointCalibrationViewModel.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };
            // Calibration buttons start enabled and are switched off while a measurement runs.
            XCRXTwoPointCalibrationViewModel.EnableButtons(true);

            // dev seetings

            SensorDevSettings = new SensorDevSettingsViewModel(sensor);
            // Keeps the sensor's averaging, the visibility of the average series on all three
            // charts and the average flag on both RC charts consistent with the single
            // EnableChartAVG setting.
            SensorDevSettings.EnableChartAVGChanged += (s, e) =>
            {
                _sensor.EnableAveraging(SensorDevSettings.EnableChartAVG);
                XCRXLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
                XCRXRCLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
                XCRXRCLiveChartViewModel.SetIsAvgEnabled(SensorDevSettings.EnableChartAVG);
                XCRXRCCloudeLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
                XCRXRCCloudeLiveChartViewModel.SetIsAvgEnabled(SensorDevSettings.EnableChartAVG);
            };

            // settings

            if (!sensor.HasMeasurementMode)
            {
                // Sensors without a measurement mode get the plain settings view model. Sensors
                // with one get the XCRX-specific settings view model nested inside it.
                SensorSettings = new SensorSettingsViewModel(sensor);
            }
            else
            {
                XCRXSensorSettingsViewModel xcrxSensorSettingsViewModel = new XCRXSensorSettingsViewModel(sensor);
                SensorSettings = new SensorSettingsViewModel(sensor, xcrxSensorSettingsViewModel);
            }

            // Saving settings can change the measurement mode and polling interval, so metadata is
            // reloaded on the thread pool, as after calibration.
            SensorSettings.SaveSettingsFinished += (s, e) =>
            {
                _ = Task.Run(async () =>
                {
                    await ReloadSensorMetaDataAsync();
                });
            };

            // As with calibration, a lost connection while saving settings goes only to the shared
            // handler.
            SensorSettings.ConnectionLost += (s, e) =>
            {
                ConnectionLostHandler.OnConnectionLost(this);
            };

            // The as-cast turns any other settings type into null, which falls to default. So
            // these handlers exist only when the sensor has a measurement mode.
            switch (SensorSettings.UcSensorSettingsSensorSettingBaseViewModel as XCRXSensorSettingsViewModel)
            {
                case XCRXSensorSettingsViewModel xcrxSensorSettingsViewModel:
                    // Data recorded under the old mode is cleared from both the live chart and the
                    // logging view when the mode changes.
                    xcrxSensorSettingsViewModel.MeasurementModeChanged += (s, e) =>
                    {
                        XCRXLiveChartViewModel.ClearData.Execute(null);
                        XCRXLoggingViewModel.ClearData.Execute(null);
                    };
                    // Re-raises the settings view model's OutputTypeChanged with this view model
                    // as sender.
                    xcrxSensorSettingsViewModel.OutputTypeChanged += (object? s, string e) => OutputTypeChanged?.Invoke(this, e);
                    break;

                default:
                    break;
            }

            // switches

            XCRXSwitchesViewModel = new XCRXSwitchesViewModel(sensor);

            // last ...

            StartStopButtonViewModel.StartStopButtonIsEnabled = true;
            // The start button is only enabled, and the first JSON only written, once every child
            // view model is built.
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);
        }

        /// <summary>
        /// Leaves the sensor null. The public constructor overwrites it, while CreateFromLogAsync
        /// keeps it null so the instance has no live device.
        /// </summary>
        private XCRXSensorViewModel(int sensorNo) : this()
        {
            _sensor = null;
            SensorNo = sensorNo;
        }

        /// <summary>
        /// Runs first on every construction path. It sets the defaults that CreateFromLogAsync
        /// later overrides with collapsed panels through its object initializer.
        /// </summary>
        private XCRXSensorViewModel()
        {
            DevVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Collapsed;
            SettingsTabVisibility = Visibility.Visible;
            StartStopButtonViewModel = new StartStopButtonViewModel();
            XCRXTwoPointCalibrationTabVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds an offline view model from a recorded session. Sensor number, sample rate, name
        /// and metadata come from the view-model JSON, while the log and chart items are parsed
        /// from their own files. Throws ArgumentNullException when the JSON cannot be read.
        /// </summary>
        public static async Task<XCRXSensorViewModel> CreateFromLogAsync(SensorViewModelLoggingFileResult sensorViewModelLoggingFileResult)
        {
            try
            {
                // json

                Dictionary<string, object>? jsonObject = SensorViewModelLoggingHelperStatic.GetModelData(sensorViewModelLoggingFileResult.VmFileName);

                // A null result from GetModelData is turned into an exception here rather than
                // failing on the first lookup.
                if (jsonObject == null)
                    throw new ArgumentNullException(nameof(jsonObject));

                int sensorNo = SensorViewModelLoggingHelperStatic.GetSensorNo(jsonObject);
                int sampleRate = SensorViewModelLoggingHelperStatic.GetSampleRate(jsonObject);
                string? name = SensorViewModelLoggingHelperStatic.GetSensorName(jsonObject);
                UcSensorDataViewModel? sensorMetaData = SensorViewModelLoggingHelperStatic.GetMetaData(jsonObject);

                // charts & loggings

                var logItems = new List<XCRXSensorMeasurementItem>();
                // The two item files are parsed in parallel on the thread pool. Each lambda
                // replaces its list variable, so the lists hold the parsed items only after
                // WhenAll completes.
                var loggingTask = Task.Run(() => logItems = SensorViewModelLoggingHelperStatic.ToMeasurementItems<XCRXSensorMeasurementItem>(sensorViewModelLoggingFileResult.LogFileName));

                var chartItems = new List<XCRXSensorMeasurementItem>();
                var chartTask = Task.Run(() => chartItems = SensorViewModelLoggingHelperStatic.ToMeasurementItems<XCRXSensorMeasurementItem>(sensorViewModelLoggingFileResult.ChartFileName));

                // Both parses must finish before the view model is filled.
                await Task.WhenAll(loggingTask, chartTask);

                // result

                XCRXSensorViewModel xcrxSensorViewModel = new XCRXSensorViewModel(sensorNo)
                {
                    Name = name ?? string.Empty,
                    SensorMetaData = sensorMetaData,
                    DevVisibility = Visibility.Collapsed,
                    SettingsTabVisibility = Visibility.Collapsed,
                    RCLiveChartVisibility = Visibility.Collapsed,
                    RCCloudeLiveChartVisibility = Visibility.Collapsed,
                    QCRARCLiveChartLabJackVisibility = Visibility.Collapsed,
                    QCRACatFountainV2Visibility = Visibility.Collapsed,
                    XCRXTwoPointCalibrationTabVisibility = Visibility.Collapsed,
                    XCRXLiveChartViewModel = new XCRXLiveChartViewModel(sensorMetaData.SensorType),
                    XCRXLoggingViewModel = new XCRXLoggingViewModel<XCRXSensorMeasurementItem>(sensorMetaData, sampleRate) { Enable = true },
                    XCRXRCLiveChartViewModel = new XCRXRCLiveChartViewModel(sensorMetaData.SensorType),
                    XCRXRCCloudeLiveChartViewModel = new XCRXRCCloudeLiveChartViewModel(sensorMetaData.SensorType)
                };

                // The whole recorded log is loaded into the logging view in one call.
                xcrxSensorViewModel.XCRXLoggingViewModel.UpdateLoggingData(logItems);

                xcrxSensorViewModel.XCRXLiveChartViewModel.SeriesVisibility(false);
                xcrxSensorViewModel.XCRXLiveChartViewModel.UpdateChartData(chartItems);
                // A null current item with the full list loads the RC chart from the recorded
                // series alone.
                xcrxSensorViewModel.XCRXRCLiveChartViewModel.UpdateChartData(null, chartItems);
                xcrxSensorViewModel.XCRXRCLiveChartViewModel?.SeriesVisibility(false);
                xcrxSensorViewModel.XCRXRCCloudeLiveChartViewModel?.UpdateChartData(null, chartItems);
                xcrxSensorViewModel.XCRXRCCloudeLiveChartViewModel?.SeriesVisibility(false);

                return xcrxSensorViewModel;
            }
            catch
            {
                throw;
            }
        }

        // =================================================================================
        // Private Methods
        // =================================================================================

        private async Task OnConnectionLostAsync()
        {
            // The disconnect is attempted but any error is swallowed, so a device that is already
            // gone does not stop the cleanup below.
            try
            {
                await _sensor.DisconnectAsync();
            }
            catch { }

            // Drains pending appends and closes the files before the UI is reset.
            await CloseAndDisposeLoggerAsync();

            XCRXTwoPointCalibrationViewModel.EnableButtons(false);
            StartStopButtonViewModel.StartStopButtonIsEnabled = false;
            // Logging view editing is re-enabled, matching what StopAsync does after a normal
            // stop.
            XCRXLoggingViewModel.Enable = true;

            // The shared handler is told after the local cleanup, so it sees a view model whose
            // files are closed and whose buttons are disabled.
            ConnectionLostHandler.OnConnectionLost(this);

            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();
        }

        /// <summary>
        /// Called from OnConnectionLostAsync, Dispose and CloseAsync. Every exception is swallowed,
        /// so a failed close or a faulted append chain never propagates from here.
        /// </summary>
        private async Task CloseAndDisposeLoggerAsync()
        {
            try
            {
                if (sensorViewModelLoggingHelper != null)
                {
                    // Waits for all queued appends before the files are closed. Closing first
                    // would leave the remaining appends writing to closed files.
                    await _appendTask;
                    await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
                    await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);

                    sensorViewModelLoggingHelper.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// The event is raised through the dispatcher so subscribers run on the UI thread. With no
        /// dispatcher service it is not raised at all.
        /// </summary>
        private void OnMeasurementStartedChanged()
        {
            DispatcherService?.Invoke(() =>
            {
                MeasurementStartedChanged?.Invoke(this, IsMeasurementStarted);
            });
        }

        /// <summary>
        /// The sample rate and JSON are refreshed before the files open. Both files are opened
        /// before the handler is subscribed and polling is enabled, so the first UpdateUI already
        /// appends to open files.
        /// </summary>
        private async Task StartAsync()
        {
            sampleRate = _sensor.PollingInterval;
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);
            await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(true, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
            await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(true, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);

            // Logging, dev settings, sensor settings and calibration are disabled while measuring.
            // StopAsync re-enables the same set.
            XCRXLoggingViewModel.Enable = false;
            XCRXRCLiveChartViewModel.AddActualValuesEnabled = true;
            XCRXRCCloudeLiveChartViewModel.AddActualValuesEnabled = true;
            SensorDevSettings.IsDevEnabled = false;
            SensorSettings.UcIsEnabled = false;
            XCRXTwoPointCalibrationViewModel.EnableButtons(false);

            // The averaging flag and window size go to the sensor before polling starts, so the
            // first polled values already use them.
            _sensor.EnableAveraging(SensorDevSettings.EnableChartAVG);
            _sensor.SetAvgWindowSize(SensorDevSettings.WindowSize);
            _sensor.PollingFinishedEvent += UpdateUI;

            await _sensor.EnablePollingAsync(true);

            XCRXLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            XCRXRCLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            XCRXRCCloudeLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            // Refreshes bindings for the child view models whose enabled state just changed.
            RaisePropertiesChanged(nameof(XCRXLoggingViewModel), nameof(XCRXRCLiveChartViewModel), nameof(SensorDevSettings), nameof(SensorSettings), nameof(XCRXTwoPointCalibrationViewModel));
            IsMeasurementStarted = true;
            OnMeasurementStartedChanged();
        }

        /// <summary>
        /// Polling is turned off and UpdateUI is unsubscribed first, so no new appends are queued.
        /// Then the pending chain is drained and both files are closed on the thread pool.
        /// </summary>
        private async Task StopAsync()
        {
            await _sensor.EnablePollingAsync(false);
            _sensor.PollingFinishedEvent -= UpdateUI;

            await Task.Run(async () =>
            {
                await _appendTask;
                await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart);
                await sensorViewModelLoggingHelper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log);
            });

            XCRXLoggingViewModel.Enable = true;
            XCRXRCLiveChartViewModel.AddActualValuesEnabled = false;
            XCRXRCCloudeLiveChartViewModel.AddActualValuesEnabled = false;
            SensorDevSettings.IsDevEnabled = true;
            SensorSettings.UcIsEnabled = true;
            XCRXTwoPointCalibrationViewModel.EnableButtons(true);

            XCRXLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            XCRXRCLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            XCRXRCCloudeLiveChartViewModel.SeriesVisibility(SensorDevSettings.EnableChartAVG);
            RaisePropertiesChanged(nameof(XCRXLoggingViewModel), nameof(XCRXRCLiveChartViewModel), nameof(SensorDevSettings), nameof(SensorSettings), nameof(XCRXTwoPointCalibrationViewModel));
            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();
        }

        /// <summary>
        /// Runs on each PollingFinishedEvent. It queues the file appends off the UI thread, then
        /// updates the views on the dispatcher.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                // saving

                var loggingItem = _sensor.ActualLoggingSensorMeasurementItem;
                // Both items are read now, on the polling thread, so the queued append writes this
                // poll's values even if it runs after later polls.
                var liveChartItem = _sensor.ActualLiveChartSensorMeasurementItem;
                // Each append continues the previous one on the default scheduler, which keeps
                // writes in poll order. A continuation created this way runs whether the previous
                // task succeeded or failed.
                _appendTask = _appendTask.ContinueWith(_ =>
                {
                    // log data
                    sensorViewModelLoggingHelper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log, loggingItem);
                    // chart data
                    sensorViewModelLoggingHelper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart, liveChartItem);
                }, TaskScheduler.Default);

                // charts

                DispatcherService?.Invoke(() =>
                {
                    // The values panel is updated even when the charts are disabled.
                    XCRXMeasurementValuesViewModel.DataViewModel = _sensor.SensorMeasurementItem;

                    if (!SensorDevSettings.DisableCharts)
                    {
                        XCRXRCLiveChartViewModel.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem, _sensor.AllLiveChartSensorMeasurementItems);
                        XCRXRCCloudeLiveChartViewModel.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem, _sensor.AllLiveChartSensorMeasurementItems);
                        QCRARCLiveChartLabJackViewModel?.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem);
                        QCRACatFountainV2ViewModel?.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem);
                        XCRXTwoPointCalibrationViewModel.UpdateActualMeasurementValue(_sensor.SensorMeasurementItem);
                        XCRXSwitchesViewModel.UpdateActualMeasurementValue(_sensor.SensorMeasurementItem);
                    }

                    // Example: with counter1 = 5 and counter2 = 3, the UI has missed polls.
                    // counter2 becomes 6 and the live chart and logging view are redrawn from the
                    // full item collections. When they are equal, for instance 4 and 4, counter2
                    // becomes 5 and only the current item is appended.
                    if (dispatcherCounter1 > dispatcherCounter2)
                    {
                        // counter2 is set to counter1 and then incremented. This matches the
                        // increment of counter1 that follows the Invoke call for this poll.
                        dispatcherCounter2 = dispatcherCounter1;

                        dispatcherCounter2++;

                        if (!SensorDevSettings.DisableCharts)
                        {
                            XCRXLiveChartViewModel.UpdateChartData(_sensor.AllLiveChartSensorMeasurementItems);
                        }

                        if (!SensorDevSettings.DisableDataRecorder)
                        {
                            XCRXLoggingViewModel.UpdateLoggingData(_sensor.AllLoggingSensorMeasurementItems);
                        }
                    }
                    else
                    {
                        // The counters are in step, so one increment keeps them aligned with the
                        // counter1 increment for this poll.
                        dispatcherCounter2++;

                        if (!SensorDevSettings.DisableCharts)
                        {
                            XCRXLiveChartViewModel.UpdateChartData(_sensor.ActualLiveChartSensorMeasurementItem);
                        }

                        if (!SensorDevSettings.DisableDataRecorder)
                        {
                            XCRXLoggingViewModel.UpdateLoggingData(_sensor.ActualLoggingSensorMeasurementItem);
                        }
                    }
                });

                // Counted after the dispatch request, whether or not a dispatcher service existed
                // to run it.
                dispatcherCounter1++;
            }
            catch (TaskCanceledException)
            {
                // NOP
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reached from the calibration and settings-save events on the thread pool. It re-reads
        /// metadata from the device, copies the measurement mode as a string into SensorMetaData,
        /// refreshes the settings view and sample rate, and rewrites the JSON.
        /// </summary>
        private async Task ReloadSensorMetaDataAsync()
        {
            await _sensor.ReloadSensorMetaDataAsync();
            SensorMetaData.MeasurementMode = _sensor.MeasurementMode.MeasurementMode.ToString();
            SensorSettings.OnReloadData();
            sampleRate = _sensor.PollingInterval;
            // nameof here produces just "MeasurementMode", and the notifications are raised on
            // this view model rather than on SensorMetaData.
            RaisePropertiesChanged(nameof(SensorMetaData.MeasurementMode), "LCPBPwmCalibrationViewModel", "LCPBTwoPointCalibrationViewModel");
            sensorViewModelLoggingHelper.CreateSensorViewModelJson(this);
        }

        // =================================================================================
        // Public Methods
        // =================================================================================

        public void Dispose()
        {
            // Instances rebuilt from a log have no sensor and nothing to unsubscribe.
            if (_sensor != null)
            {
                _sensor.PollingFinishedEvent -= UpdateUI;
                _sensor.ConnectionLostEvent -= _onConnectionLost;
            }

            // Closing the logger is started on the thread pool and not awaited, so Dispose can
            // return before the files are closed.
            _ = Task.Run(async () => { await CloseAndDisposeLoggerAsync(); });

            // These are null unless the sensor is QCRX, and the V2 view model also requires dev
            // mode.
            QCRARCLiveChartLabJackViewModel?.Dispose();
            QCRACatFountainV2ViewModel?.Dispose();
        }

        /// <inheritdoc/>
        public async Task CloseAsync()
        {
            // Unlike OnConnectionLostAsync, a failing disconnect is not caught here and ends
            // CloseAsync before the logger is closed.
            if (_sensor != null)
            {
                await _sensor.DisconnectAsync();
            }

            await CloseAndDisposeLoggerAsync();

            IsMeasurementStarted = false;
            OnMeasurementStartedChanged();

            QCRARCLiveChartLabJackViewModel?.Dispose();
            QCRACatFountainV2ViewModel?.Dispose();
        }

        /// <inheritdoc/>
        public Visibility DebugVisibility => AppMode.IsDevMode ? Visibility.Visible : Visibility.Collapsed;
    }
}
