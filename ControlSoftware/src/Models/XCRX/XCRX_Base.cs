/*
 * Wraps one sensing probe reached through an ES2P protocol object. It connects, reads the probe's
 * type, firmware and measurement mode, and then watches the link with one of two self-rearming
 * timers. A health-check timer reads the output value every 100 ms and throws the result away. A
 * polling timer runs at PollingInterval, stores each reading in a logging buffer and a live-chart
 * buffer, and raises PollingFinishedEvent. EnablePollingAsync and EnableHealthCheckAsync stop one
 * loop before starting the other. Sensor reads and writes, apart from Disconnect, take es2pLock,
 * so timer callbacks and public calls do not overlap on the protocol object.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using ES2PSensorType = GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType;
using ES2PMeasurementMode = GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode;
using Version = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version;

namespace ControlSoftware.Models.XCRX
{
    /// <summary>
    /// Represents a measurement sensing probe.
    /// </summary>
    public class XCRX_Base : IXCRX_Base, IConnect
    {
        /// <summary>
        /// Created disabled with a 100 ms interval. Each health-check tick switches it off on
        /// entry, and the handler turns it back on only while _shouldEnableHealthCheckTimer is
        /// still true, so a slow read cannot overlap the next tick.
        /// </summary>
        private readonly System.Timers.Timer _timerHealthCheck;
        private readonly System.Timers.Timer _timerPolling;
        /// <summary>
        /// The finally blocks check these flags before re-arming their timer. The Stop methods
        /// clear them, so a tick that is still running cannot restart a timer that was just
        /// stopped.
        /// </summary>
        private bool _shouldEnableHealthCheckTimer = true;
        private bool _shouldEnablePollingTimer = true;
        private readonly object es2pLock = new object();
        /// <summary>
        /// Default of 200 ms, read by the constructor when it creates the polling timer; the setter
        /// clamps any later value.
        /// </summary>
        private int pollingInterval = 200;
        /// <summary>
        /// Both buffers receive the same item on every poll. The logging buffer is never averaged;
        /// the live-chart buffer averages only while isAveragingEnabled is set.
        /// </summary>
        private readonly SensorMeasurementItemService<XCRXSensorMeasurementItem> sensorMeasurementItemsLogging = new();
        private readonly SensorMeasurementItemService<XCRXSensorMeasurementItem> sensorMeasurementItemsLiveChart = new();
        /// <summary>
        /// These count consecutive failures: every successful read sets its counter back to 0.
        /// </summary>
        private int badMessagesHealthCheck = 0;
        private int badMessagesPolling = 0;
        /// <summary>
        /// Set while a handler body is executing; the Stop methods wait on these until any
        /// in-flight read has finished.
        /// </summary>
        private bool isHealthCheckRunning = false;
        private bool isPollingRunning = false;

        public event ConnectionLost ConnectionLostEvent;

        public event PollingFinished PollingFinishedEvent;

        public string Name { get; private set; }

        public SensorTypeModel SensorType { get; private set; }

        public FirmwareProtocolVersion FirmwareProtocolVersion { get; private set; } = new FirmwareProtocolVersion();

        public Version HardwareVersion { get; private set; } = new Version();

        public InterfaceVoltage InterfaceVoltage { get; private set; } = InterfaceVoltage.V5_0;

        public TransmissionType TransmissionType { get; private set; }

        public int SensorNo { get; }

        public int PollingInterval
        {
            get
            {
                return pollingInterval;
            }
            set
            {
                // A value below SensorConstants.MinPollingInterval becomes that minimum, and one
                // above the maximum becomes the maximum. The clamped value is then also written to
                // the polling timer.
                if (value < SensorConstants.MinPollingInterval)
                {
                    pollingInterval = SensorConstants.MinPollingInterval;
                }
                else if (value > SensorConstants.MaxPollingInterval)
                {
                    pollingInterval = SensorConstants.MaxPollingInterval;
                }
                else
                {
                    pollingInterval = value;
                }

                _timerPolling.Interval = pollingInterval;
            }
        }

        public int PollingCounter { get; private set; }

        public int HealthCheckCounter { get; private set; }

        public bool IsConnected { get; private set; }

        public XCRXMeasurementItem? SensorMeasurementItem { get; private set; }

        public XCRXSensorMeasurementItem? ActualLoggingSensorMeasurementItem
        {
            get { return sensorMeasurementItemsLogging.ActualSensorMeasurementItem; }
        }

        public List<XCRXSensorMeasurementItem>? AllLoggingSensorMeasurementItems
        {
            get { return sensorMeasurementItemsLogging.SensorMeasurementItems; }
        }

        public XCRXSensorMeasurementItem? ActualLiveChartSensorMeasurementItem
        {
            get { return sensorMeasurementItemsLiveChart.ActualSensorMeasurementItem; }
        }

        public List<XCRXSensorMeasurementItem>? AllLiveChartSensorMeasurementItems
        {
            get { return sensorMeasurementItemsLiveChart.SensorMeasurementItems; }
        }

        public bool HasMeasurementMode { get; private set; }

        public MeasurementModeModel MeasurementMode { get; private set; }

        private bool isAveragingEnabled = false;

        /// <summary>
        /// Builds both timers disabled and routes their Elapsed events to the async handlers on the
        /// thread pool. It does not contact the sensor: _es2p stays null until Connect or
        /// CreateIsConnected supplies it.
        /// </summary>
        private XCRX_Base(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            _timerHealthCheck = new System.Timers.Timer(100)
            {
                AutoReset = true,
                Enabled = false
            };
            _timerHealthCheck.Elapsed += (s, e) => Task.Run(async () => await HealthCheckAsync());

            _timerPolling = new System.Timers.Timer(PollingInterval)
            {
                AutoReset = true,
                Enabled = false
            };
            _timerPolling.Elapsed += (s, e) => Task.Run(async () => await PollingAsync());

            SensorType = sensorTypeModel;
            // This name comes from the requested type; GetSensorMetadata may replace it for QCRA
            // probes.
            Name = XCRXConstants.GetSensorName(sensorTypeModel.SensorType);
            InterfaceVoltage = interfaceVoltage;
            TransmissionType = transmissionType;
            SensorNo = sensorNo;
        }

        /// <summary>
        /// Returns an unconnected probe; Connect must succeed before any member that talks to the
        /// sensor is used.
        /// </summary>
        public static XCRX_Base Create(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            return new XCRX_Base(sensorTypeModel, interfaceVoltage, transmissionType, sensorNo);
        }

        /// <summary>
        /// Adopts a protocol object and interface that are already open, then follows the same
        /// order as Connect. GetSensorMetadata must run before InitialSensorSettings, because it
        /// sets HasMeasurementMode. StartHealthCheck only runs because IsConnected is already true
        /// from the initializer. A type mismatch thrown by GetSensorMetadata propagates to the
        /// caller.
        /// </summary>
        public static XCRX_Base CreateIsConnected(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage,
            TransmissionType transmissionType, int sensorNo, IES2PProtocolDifBase es2pProtocolDifBase,
            SensorInterface sensorInterface)
        {
            ArgumentNullException.ThrowIfNull(es2pProtocolDifBase);
            XCRX_Base sensor = new XCRX_Base(sensorTypeModel, interfaceVoltage, transmissionType, sensorNo)
            {
                _es2p = es2pProtocolDifBase,
                _sensorInterface = sensorInterface,
                IsConnected = true
            };

            sensor.GetSensorMetadata();
            sensor.InitialSensorSettings();
            sensor.StartHealthCheck();

            return sensor;
        }

        private void OnConnectionLost()
        {
            IsConnected = false;
            ConnectionLostEvent?.Invoke();
        }

        /// <summary>
        /// Each health-check tick first disables its timer, then performs one output read under the
        /// lock. A success clears the failure count and bumps HealthCheckCounter, while any failure
        /// increments badMessagesHealthCheck.
        /// </summary>
        private async Task HealthCheckAsync()
        {
            isHealthCheckRunning = true;
            _timerHealthCheck.Enabled = false;
            try
            {
                lock (es2pLock)
                {
                    var readHealthCheck = _es2p.ReadOutputValue_RO<XCRX_OutputValue>();
                    if (!readHealthCheck.IsSuccess || readHealthCheck.Exception != null)
                    {
                        // When a result fails without carrying an exception, throwing null raises
                        // NullReferenceException; the catch below counts that case like any other
                        // failure.
                        throw readHealthCheck.Exception!;
                    }

                    badMessagesHealthCheck = 0;
                    HealthCheckCounter++;
                }
            }
            catch (Exception)
            {
                badMessagesHealthCheck++;
            }
            finally
            {
                if (_shouldEnableHealthCheckTimer)
                {
                    _timerHealthCheck.Enabled = true;
                }
                isHealthCheckRunning = false;
            }

            // This check runs after the finally has cleared isHealthCheckRunning, so
            // StopHealthCheckAsync's wait loop ends at once. For example, a first failure gives a
            // count of 1 and nothing happens; a second consecutive failure gives 2, which stops
            // the loop and reports the connection lost.
            if (badMessagesHealthCheck >= 2)
            {
                await StopHealthCheckAsync();
                OnConnectionLost();
            }
        }

        /// <summary>
        /// Refuses to start and returns false when not connected. Otherwise it zeroes
        /// HealthCheckCounter before the first tick.
        /// </summary>
        private bool StartHealthCheck()
        {
            if (!IsConnected)
                return false;

            HealthCheckCounter = 0;
            _timerHealthCheck.Start();
            _shouldEnableHealthCheckTimer = true;
            return true;
        }

        /// <summary>
        /// After clearing the re-arm flag, this polls every 100 ms until any tick already in
        /// progress has left its body. Once it returns, no health read is running.
        /// </summary>
        private async Task<bool> StopHealthCheckAsync()
        {
            _timerHealthCheck.Stop();
            _timerHealthCheck.Enabled = false;
            _shouldEnableHealthCheckTimer = false;
            while (isHealthCheckRunning)
            {
                await Task.Delay(100);
            }
            return true;
        }

        /// <summary>
        /// Returns at once if a poll is already in progress, for example when StartPollingAsync's
        /// direct call overlaps a timer tick. Unlike the health check, it leaves the timer enabled
        /// during the read.
        /// </summary>
        private async Task PollingAsync()
        {
            if (isPollingRunning)
                return;

            isPollingRunning = true;
            try
            {
                // The timestamp is taken before acquiring the lock, so it marks when the poll
                // began, including any wait for the lock.
                var dt = DateTime.Now;
                ES2PResult<XCRX_OutputValue> readOutputValue;
                lock (es2pLock)
                {
                    readOutputValue = _es2p.ReadOutputValue_RO<XCRX_OutputValue>();
                    if (!readOutputValue.IsSuccess || readOutputValue.Exception != null)
                    {
                        throw readOutputValue.Exception!;
                    }

                    // The item keeps the temperature and the full output value. The same instance
                    // goes into both buffers, and only the live-chart buffer averages, depending
                    // on isAveragingEnabled.
                    SensorMeasurementItem = new XCRXMeasurementItem(dt, readOutputValue.Result.Temperature, readOutputValue.Result);
                    sensorMeasurementItemsLogging.AddItem(SensorMeasurementItem, dt, false);
                    sensorMeasurementItemsLiveChart.AddItem(SensorMeasurementItem, dt, isAveragingEnabled);
                }

                badMessagesPolling = 0;
                PollingCounter++;
                // Raised outside the lock, on a thread-pool thread.
                PollingFinishedEvent?.Invoke();

            }
            catch (Exception)
            {
                badMessagesPolling++;
            }
            finally
            {
                if (_shouldEnablePollingTimer)
                {
                    _timerPolling.Enabled = true;
                }
                isPollingRunning = false;
            }

            // The polling loop tolerates two consecutive failures; the third stops polling and
            // reports the connection lost.
            if (badMessagesPolling >= 3)
            {
                await StopPollingAsync();
                OnConnectionLost();
            }
        }

        /// <summary>
        /// Performs one poll immediately, so a fresh item exists before the first timer tick, and
        /// only then starts the timer. It returns false without polling when not connected.
        /// </summary>
        private async Task<bool> StartPollingAsync()
        {
            if (!IsConnected)
                return false;
            PollingCounter = 0;
            await PollingAsync();
            _timerPolling.Start();
            _shouldEnablePollingTimer = true;
            return true;
        }

        private async Task<bool> StopPollingAsync()
        {
            _timerPolling.Stop();
            _timerPolling.Enabled = false;
            _shouldEnablePollingTimer = false;
            while (isPollingRunning)
            {
                await Task.Delay(100);
            }

            return true;
        }

        /// <summary>
        /// Reads the firmware version and the detected type. A detected type in the LCRX..QCRA
        /// range must equal the requested type whenever the requested type is also in that range,
        /// and then replaces it. A detected NA keeps the requested type, and any other type throws.
        /// The range tests rely on the enum's numeric order.
        /// </summary>
        private void GetSensorMetadata()
        {
            lock (es2pLock)
            {
                FirmwareProtocolVersion = _es2p.GetFirmwareVersion_IV().Result;

                SensorTypeModel sensorTypeModel = SensorTypeModel.FromGALLANIXSensorType(_es2p.GetSensorType_IT().Result);
                if (sensorTypeModel.SensorType >= ES2PSensorType.LCRX
                    && sensorTypeModel.SensorType <= ES2PSensorType.QCRA)
                {
                    if (SensorType.SensorType >= ES2PSensorType.LCRX
                        && SensorType.SensorType <= ES2PSensorType.QCRA)
                    {
                        if (SensorType.SensorType != sensorTypeModel.SensorType)
                        {
                            throw new Exception(
                                $"SensorType mismatch!\nSelected sensor: {SensorType}" +
                                $"\nDetected sensor: {sensorTypeModel.SensorType}");
                        }
                    }

                    SensorType = sensorTypeModel;

                    // For QCRA with a valid firmware version, the major version picks the name.
                    // The three listed major versions also mark the probe as having a measurement
                    // mode, which is then read from the sensor.
                    if (SensorType.SensorType == ES2PSensorType.QCRA
                        && FirmwareProtocolVersion.FirmwareVersion.IsValid)
                    {
                        if (FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A1_MajorVersion))
                        {
                            Name = XCRXConstants.QCRC_A1;
                        }

                        if (FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A2_MajorVersion))
                        {
                            Name = XCRXConstants.QCRC_A2;
                        }

                        if (FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A3_MajorVersion))
                        {
                            Name = XCRXConstants.QCRC_A3;
                        }

                        if (FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A1_MajorVersion) ||
                            FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A2_MajorVersion) ||
                            FirmwareProtocolVersion.IsMajorVersion(XCRXConstants.QCRC_A3_MajorVersion)
                            )
                        {
                            HasMeasurementMode = true;
                            MeasurementMode =
                                MeasurementModeModel.FromGALLANIXMeasurementMode(_es2p.GetMeasurementMode_IM<ES2PMeasurementMode>().Result);
                        }
                        else
                        {
                            HasMeasurementMode = false;
                        }
                    }
                }
                else if (sensorTypeModel.SensorType != ES2PSensorType.NA)
                {
                    throw new Exception("Wrong sensor type!");
                }
            }
        }

        /// <summary>
        /// When the probe supports a measurement mode, this forces MUTUAL_CALIBRATED and then reads
        /// the mode back. That way MeasurementMode holds what the sensor reports rather than what
        /// was requested.
        /// </summary>
        private void InitialSensorSettings()
        {
            lock (es2pLock)
            {
                if (_es2p != null)
                {
                    if (HasMeasurementMode)
                    {
                        if (MeasurementMode.MeasurementMode != ES2PMeasurementMode.MUTUAL_CALIBRATED)
                        {
                            _es2p.SetMeasurementMode_SM(ES2PMeasurementMode.MUTUAL_CALIBRATED);
                            MeasurementMode =
                                MeasurementModeModel.FromGALLANIXMeasurementMode(_es2p.GetMeasurementMode_IM<ES2PMeasurementMode>().Result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if already connected. Otherwise it opens the probe using this instance's
        /// transmission type and interface voltage. The sensor interface is stored before the
        /// success check, and then the same metadata, settings and health-check sequence as
        /// CreateIsConnected runs.
        /// </summary>
        public void Connect(string serialNumber)
        {
            if (IsConnected)
            {
                return;
            }

            ManualSensorConnect manSensor = new(TransmissionType, InterfaceVoltage);

            (bool isConnected, IES2PProtocolDifBase es2pProtocolDifBase) = manSensor.XCRX_Connect(serialNumber);
            _sensorInterface = manSensor.SensorInterface;
            if (!isConnected)
            {
                throw new Exception("Connection failed!");
            }

            _es2p = es2pProtocolDifBase;
            IsConnected = true;

            GetSensorMetadata();
            InitialSensorSettings();
            StartHealthCheck();
        }

        public async Task DisconnectAsync()
        {
            // Clearing IsConnected first makes StartHealthCheck and StartPollingAsync refuse while
            // teardown is in progress. Both loops are stopped, and their in-flight reads awaited,
            // before the protocol is closed.
            IsConnected = false;
            await StopHealthCheckAsync();
            await StopPollingAsync();

            try
            {
                // The protocol disconnect comes first; the 100 ms pause follows, and only then is
                // the interface closed and powered down.
                _es2p?.Disconnect();
                await Task.Delay(100);
                _sensorInterface?.Close();
                _sensorInterface?.PowerDown();
            }
            catch (Exception)
            {
                // Exception could occur, because connection to sensor is lost!
            }
        }

        /// <summary>
        /// Performs a single typed read under the lock on the thread pool. Unlike polling, it
        /// counts no failures and stores nothing.
        /// </summary>
        public Task<TValue> ReadOutputValueAsync<TValue>() where TValue : IOutputValue
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    return _es2p.ReadOutputValue_RO<TValue>().Result;
                }
            });
        }

        /// <summary>
        /// Re-reads the metadata on the thread pool, and a type mismatch faults the returned task.
        /// The measurement mode is not re-forced afterwards.
        /// </summary>
        public Task ReloadSensorMetaDataAsync()
        {
            return Task.Run(() => GetSensorMetadata());
        }

        /// <summary>
        /// Queries five values in a fixed order and formats each as a text line. Any exception
        /// replaces the whole result with a single line holding its message, so lines already
        /// gathered are dropped.
        /// </summary>
        public async Task<List<String>> LoadSensorDataAsync()
        {
            try
            {
                return await Task.Run(() =>
                {
                    List<string> receivedData = new List<string>();

                    lock (es2pLock)
                    {
                        FirmwareProtocolVersion protocolVersion = _es2p.GetFirmwareVersion_IV().Result;
                        receivedData.Add($"FW- /P-Version: {protocolVersion}");
                        string sensorType = _es2p.GetSensorType_IT().Result.ToString();
                        receivedData.Add($"Type: {sensorType}");
                        XCRX_OutputValue outputValue = _es2p.ReadOutputValue_RO<XCRX_OutputValue>().Result;
                        receivedData.Add($"Output value: {outputValue}");
                        string outputType = _es2p.GetOutputType_IO().Result.ToString();
                        receivedData.Add($"Output type: {outputType}");
                        string measurementMode = _es2p.GetMeasurementMode_IM<ES2PMeasurementMode>().Result.ToString();
                        receivedData.Add($"Measurement mode: {measurementMode}");
                    }

                    return receivedData;
                });
            }
            catch (Exception e)
            {
                return new List<string> { e.Message };
            }
        }

        /// <summary>
        /// Switches between the two loops. Starting polling first stops the health check and waits
        /// for it, while stopping polling resumes the health check. The result is always true, even
        /// when StartHealthCheck refused because the probe is disconnected.
        /// </summary>
        public async Task<bool> EnablePollingAsync(bool start)
        {
            if (start)
            {
                PollingCounter = 0;
                await StopHealthCheckAsync();
                await StartPollingAsync();
            }
            else
            {
                await StopPollingAsync();
                await Task.FromResult(StartHealthCheck());
            }

            return true;
        }

        /// <summary>
        /// Starting the health check stops polling first. Passing false only stops the health check
        /// and leaves polling as it is, so both loops can end up off.
        /// </summary>
        public async Task<bool> EnableHealthCheckAsync(bool start)
        {
            if (start)
            {
                await StopPollingAsync();
                await Task.FromResult(StartHealthCheck());
            }
            else
            {
                await StopHealthCheckAsync();
            }

            return true;
        }

        ///<summary>
        ///Clears the measurement items from the queue.
        ///</summary>
        ///<param name="mode">The mode of the measurement items.</param>
        public void ClearMeasurementItems(SensorMeasurementItemServiceMode mode)
        {
            switch (mode)
            {
                case SensorMeasurementItemServiceMode.Logging:
                    sensorMeasurementItemsLogging.ClearList();
                    break;
                case SensorMeasurementItemServiceMode.Charting:
                    sensorMeasurementItemsLiveChart.ClearList();
                    break;
                default:
                    // Any mode other than Logging or Charting throws.
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        /// <summary>
        /// When the sensor accepts the mode, it is read back into MeasurementMode and the result is
        /// true. A rejection returns false and leaves MeasurementMode unchanged. HasMeasurementMode
        /// is not checked here.
        /// </summary>
        public Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode)
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    if (_es2p.SetMeasurementMode_SM<ES2PMeasurementMode>(mode.MeasurementMode).Result)
                    {
                        MeasurementMode =
                            MeasurementModeModel.FromGALLANIXMeasurementMode(_es2p.GetMeasurementMode_IM<ES2PMeasurementMode>().Result);
                        return true;
                    }

                    return false;
                }
            });
        }

        public Task<bool> SetOutputTypeAsync(OutputType outputType)
        {
            return Task.Run(async () =>
            {
                // polling and health check take turns: the one that ran starts again if the sensor rejects the output type
                bool wasHealthCheck = _shouldEnableHealthCheckTimer;
                // Example: after EnablePollingAsync(true), the health flag is false and the
                // polling flag is true, so wasPolling is true. On a fresh connection both flags
                // start true, and the !wasHealthCheck term makes wasPolling false, so the health
                // check is restarted instead.
                bool wasPolling = _shouldEnablePollingTimer && !wasHealthCheck;

                _shouldEnablePollingTimer = false;
                _shouldEnableHealthCheckTimer = false;
                _timerPolling.Stop();
                // The timers are stopped without waiting for a tick that is already running; the
                // lock below keeps such a tick from interleaving with the write.
                _timerHealthCheck.Stop();

                bool result = false;

                lock (es2pLock)
                {
                    if (_es2p.SetOutputType_SO(outputType).Result)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }

                if (result)
                {
                    // An accepted output type ends the session, so the caller has to reconnect
                    // afterwards.
                    await DisconnectAsync();

                }
                else if (wasPolling)
                {
                    await StartPollingAsync();
                }
                else if (wasHealthCheck)
                {
                    StartHealthCheck();
                }

                return result;
            });
        }

        public void SetAvgWindowSize(int windowSize)
        {
            // Only the live-chart buffer averages, so the window size has no effect on the logging
            // buffer.
            sensorMeasurementItemsLiveChart.SetAvgWindowSize(windowSize);
        }

        public void EnableAveraging(bool isEnabled)
        {
            // PollingAsync reads this flag on every poll, so a change applies from the next item
            // on.
            this.isAveragingEnabled = isEnabled;
        }

        /// <summary>
        /// Writes multiple switch parameters to the sensor.
        /// </summary>
        /// <param name="switchId">The ID of the switch to configure.</param>
        /// <param name="commands">List of switch parameter values to write.</param>
        /// <returns>True if all parameters were written successfully, false otherwise.</returns>
        public async Task<bool> WriteSwitchParametersAsync(SwitchId switchId, List<ISwitchParameterValue> commands)
        {
            // A null or empty command list returns false without contacting the sensor.
            if (commands == null || commands.Count == 0)
                return false;

            try
            {
                return await Task.Run(() =>
                {
                    lock (es2pLock)
                    {
                        if (_es2p == null)
                            throw new InvalidOperationException("ES2P Protocol not initialized");

                        bool allSuccess = true;

                        // Every command is attempted, even after an earlier one has failed, and
                        // the result is true only if all of them succeed. The whole batch runs
                        // under one lock hold, so no poll lands between two writes.
                        foreach (var command in commands)
                        {
                            try
                            {
                                var raw = _es2p.WriteSwitchParameter_SV(switchId, command);
                                if (!raw.IsSuccess)
                                    allSuccess = false;
                            }
                            catch (Exception)
                            {
                                allSuccess = false;
                            }
                        }

                        return allSuccess;
                    }
                });
            }
            catch (Exception)
            {
                // This also covers the InvalidOperationException raised when no protocol object is
                // set.
                return false;
            }
        }

        /// <summary>
        /// Reads switch parameters from the sensor.
        /// </summary>
        /// <param name="switchId">The ID of the switch to read.</param>
        /// <returns>List of switch parameter values from the sensor.</returns>
        public async Task<List<ISwitchParameterValue>> ReadSwitchParametersAsync(SwitchId switchId)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var parameters = new List<ISwitchParameterValue>();

                    lock (es2pLock)
                    {
                        if (_es2p == null)
                            throw new InvalidOperationException("ES2P Protocol not initialized");

                        // Reads these eleven parameters in this order. Ones that fail or return
                        // null are skipped, so the result can be shorter and list positions do not
                        // map to IDs.
                        SwitchParameterId[] parameterIds = new[]
                        {
                            SwitchParameterId.Logic,
                            SwitchParameterId.Mode,
                            SwitchParameterId.HardwareType,
                            SwitchParameterId.SetPointXValue,
                            SwitchParameterId.SetPointYValue,
                            SwitchParameterId.ResetPointXValue,
                            SwitchParameterId.ResetPointYValue,
                            SwitchParameterId.Hysteresis,
                            SwitchParameterId.DelaySetPoint,
                            SwitchParameterId.DelayResetPoint,
                            SwitchParameterId.MinimumPulseWidth
                        };

                        foreach (var parameterId in parameterIds)
                        {
                            try
                            {
                                var value = ReadSingleSwitchParameter(switchId, parameterId);
                                if (value != null)
                                {
                                    parameters.Add(value);
                                }
                            }
                            catch (Exception)
                            {
                                // Continue reading other parameters even if one fails
                                continue;
                            }
                        }
                    }

                    return parameters;
                });
            }
            catch (Exception)
            {
                return new List<ISwitchParameterValue>();
            }
        }



        /// <summary>
        /// Reads a single switch parameter based on the parameter type.
        /// </summary>
        private ISwitchParameterValue? ReadSingleSwitchParameter(SwitchId switchId, SwitchParameterId parameterId)
        {
            // Called with es2pLock already held by ReadSwitchParametersAsync. It picks the value
            // type for each parameter ID, and it returns null for an unlisted ID, a missing
            // protocol object or any exception.
            if (_es2p == null)
                return null;

            try
            {
                return parameterId switch
                {
                    SwitchParameterId.Logic =>
                        _es2p.ReadSwitchParameter_SW<SwitchLogicParameter>(switchId, parameterId).Result,
                    SwitchParameterId.Mode =>
                        _es2p.ReadSwitchParameter_SW<SwitchModeParameter>(switchId, parameterId).Result,
                    SwitchParameterId.HardwareType =>
                        _es2p.ReadSwitchParameter_SW<SwitchHardwareTypeParameter>(switchId, parameterId).Result,
                    SwitchParameterId.SetPointXValue or SwitchParameterId.SetPointYValue or
                    SwitchParameterId.ResetPointXValue or SwitchParameterId.ResetPointYValue or
                    SwitchParameterId.Hysteresis or SwitchParameterId.DelaySetPoint or
                    SwitchParameterId.DelayResetPoint or SwitchParameterId.MinimumPulseWidth =>
                        _es2p.ReadSwitchParameter_SW<NumericSwitchParameter>(switchId, parameterId).Result,
                    _ => null
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Enables or disables auto-request of the switch status.
        /// </summary>
        /// <param name="enable">True to enable auto-request, false to disable.</param>
        public async Task AutoRequestSwitchStatusAsync(bool enable)
        {
            // Because this method is async, a missing protocol object faults the returned task
            // rather than throwing at the call site. The result of the protocol call is not
            // checked.
            if (_es2p == null)
                throw new InvalidOperationException("ES2P Protocol not initialized");

            await Task.Run(() =>
            {
                lock (es2pLock)
                {
                    _es2p.AutoRequestSwitchStatus_SX(enable);
                }
            });
        }

        /// <summary>
        /// Null until Connect or CreateIsConnected sets it; the members that guard against null
        /// report it in different ways.
        /// </summary>
        private IES2PProtocolDifBase _es2p;
        private SensorInterface _sensorInterface;

        private string serialNumber;
    }
}
