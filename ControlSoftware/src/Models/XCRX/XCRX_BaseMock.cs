/*
 * Simulates an XCRX sensor without hardware. Two System.Timers timers drive either a health-check
 * loop every 100 ms or a polling loop every 250 ms, and their Elapsed handlers hand the async work
 * to the thread pool. Create builds the mock and connects it at once, which starts the health
 * check. EnablePollingAsync and EnableHealthCheckAsync switch modes by stopping one loop before
 * starting the other. Polling generates random output values whose range depends on the seconds
 * since polling started, stores each as SensorMeasurementItem, appends it to a logging and a
 * live-chart item service, then raises PollingFinishedEvent. es2pLock serializes the simulated
 * reads and metadata loads.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using ES2P = GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.XCRX
{
    /// <summary>
    /// Represents a mock implementation of the XCRX_Base class for testing purposes.
    /// </summary>
    /// <remarks>XCRX_BaseMock provides simulated behavior for sensor connection, polling, health checks and
    /// measurement item handling without requiring actual hardware.</remarks>
    public class XCRX_BaseMock : IXCRX_Base, IConnect
    {
        // Timers for health checks and polling
        private readonly Timer _timerHealthCheck;
        private readonly Timer _timerPolling;
        /// <summary>
        /// These flags tell each tick's finally block whether to re-arm its timer; the stop methods
        /// clear them so a tick already in flight cannot restart a timer after it was stopped.
        /// </summary>
        private bool _shouldEnableHealthCheckTimer = true;
        private bool _shouldEnablePollingTimer = true;
        /// <summary>
        /// Consecutive failure counts, reset to 0 on each success; the health check gives up at 2
        /// failures in a row, polling at 3.
        /// </summary>
        private int badMessagesHealthCheck = 0;
        private int badMessagesPolling = 0;
        /// <summary>
        /// True for the duration of a tick; the stop methods wait on these, and polling also uses
        /// its flag to skip a tick that would overlap a running one.
        /// </summary>
        private bool isHealthCheckRunning = false;
        private bool isPollingRunning = false;
        private string serialNumber;
        private int outputValueCounter;

        // locker object
        private readonly object es2pLock = new object();

        // Properties implementing IXCRX_Base
        public string Name { get; private set; }
        public SensorTypeModel SensorType { get; private set; }
        public FirmwareProtocolVersion FirmwareProtocolVersion { get; private set; } = new FirmwareProtocolVersion();
        public ES2P.Models.Version HardwareVersion { get; private set; } = new ES2P.Models.Version();
        public InterfaceVoltage InterfaceVoltage { get; private set; } = InterfaceVoltage.V5_0;
        public TransmissionType TransmissionType { get; private set; }
        public int SensorNo { get; }
        public int PollingInterval { get => pollingInterval; 
            set 
            { 
                // Whatever is assigned is ignored: setting 1000, for example, still stores 250 and
                // copies 250 to the polling timer.
                pollingInterval = 250; //just one update rate
                  _timerPolling.Interval = pollingInterval; } }
        public int PollingCounter { get; private set; }
        public int HealthCheckCounter { get; private set; }
        public bool IsConnected { get; private set; }
        public XCRXMeasurementItem SensorMeasurementItem { get; private set; }
        /// <summary>
        /// The logging service receives every item unaveraged; the live-chart service averages when
        /// isAveragingEnabled is set, using the window given to SetAvgWindowSize.
        /// </summary>
        private readonly SensorMeasurementItemService<XCRXSensorMeasurementItem> sensorMeasurementItemsLogging = new SensorMeasurementItemService<XCRXSensorMeasurementItem>();
        public XCRXSensorMeasurementItem ActualLoggingSensorMeasurementItem => sensorMeasurementItemsLogging.ActualSensorMeasurementItem;
        public List<XCRXSensorMeasurementItem> AllLoggingSensorMeasurementItems => sensorMeasurementItemsLogging.SensorMeasurementItems;
        private readonly SensorMeasurementItemService<XCRXSensorMeasurementItem> sensorMeasurementItemsLiveChart = new SensorMeasurementItemService<XCRXSensorMeasurementItem>();
        public XCRXSensorMeasurementItem ActualLiveChartSensorMeasurementItem => sensorMeasurementItemsLiveChart.ActualSensorMeasurementItem;
        public List<XCRXSensorMeasurementItem> AllLiveChartSensorMeasurementItems => sensorMeasurementItemsLiveChart.SensorMeasurementItems;
        public bool HasMeasurementMode { get; private set; }
        public MeasurementModeModel MeasurementMode { get; private set; }

        /// <summary>
        /// Field initializers run before the constructor body, so the constructor's new
        /// Timer(PollingInterval) reads 250 here.
        /// </summary>
        private int pollingInterval = 250; // default polling intervall in milliseconds
        /// <summary>
        /// Reference time for the polling value bands; StartPollingAsync resets it.
        /// </summary>
        DateTime dateTime = DateTime.Now;
        private bool isAveragingEnabled = false;

        public event ConnectionLost ConnectionLostEvent;
        public event PollingFinished PollingFinishedEvent;


        // Private constructor
        private XCRX_BaseMock(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            // Timers
            _timerHealthCheck = new Timer(100)
            {
                AutoReset = true,
                Enabled = false
            };
            // Elapsed fires on a thread-pool thread; the task started here is not awaited, so the
            // handler returns immediately.
            _timerHealthCheck.Elapsed += (s, e) => { Task.Run(async () => { await HealthCheckAsync(); }); };

            // PollingInterval reads the 250 ms from the field initializer at this point.
            _timerPolling = new Timer(PollingInterval)
            {
                AutoReset = true,
                Enabled = false
            };
            _timerPolling.Elapsed += (s, e) => { Task.Run(async () => { await PollingAsync(); }); };

            // Initialize properties
            SensorType = sensorTypeModel;
            Name = XCRXConstants.GetSensorName(sensorTypeModel.SensorType);
            InterfaceVoltage = interfaceVoltage;
            TransmissionType = transmissionType;
            SensorNo = sensorNo;
        }

        // Equivalent of CreateIsConnected in LCPB
        public static XCRX_BaseMock Create(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            var sensor = new XCRX_BaseMock(sensorTypeModel, interfaceVoltage, transmissionType, sensorNo);
            // Connect does not read its argument; it sets IsConnected and starts the health check,
            // so the returned mock is already ticking.
            sensor.Connect("1234567890");
            return sensor;
        }

        /// <summary>
        /// IsConnected is cleared before the event fires, so handlers already see the disconnected
        /// state.
        /// </summary>
        private void OnConnectionLost( )
        {
            IsConnected = false;
            ConnectionLostEvent?.Invoke();
        }


        private async Task HealthCheckAsync()
        {
            isHealthCheckRunning = true;
            // The timer is disabled for the length of the tick so a slow tick cannot overlap the
            // next one; the finally block re-enables it only if the health check was not stopped
            // meanwhile.
            _timerHealthCheck.Enabled = false;
            try
            {
                lock (es2pLock)
                {
                    //random value for healthcheck
                    var lowTime = new Random().Next(1, 100000);
                    long bigTime = new Random().Next(1, 100000);
                    var temp = new Random().Next(1, 30);

                    var outputValue = new ES2PResult<XCRX_OutputValue>
                    {
                        IsSuccess = true,
                        Result = new XCRX_OutputValue(lowTime, bigTime, temp)
                    };

                    // The result built above always has IsSuccess true and no exception, so for
                    // these values this check passes; a throw here would land in the catch and
                    // count as a failure.
                    if (!outputValue.IsSuccess || outputValue.Exception != null)
                        throw outputValue.Exception;

                    // Resetting on success means only failures in a row count toward the limit.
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

            // Checked after the finally block has cleared isHealthCheckRunning, so
            // StopHealthCheckAsync does not wait on this same tick; two failing ticks in a row
            // stop the loop and report the connection as lost.
            if (badMessagesHealthCheck >= 2)
            {
                await StopHealthCheckAsync();
                OnConnectionLost();
            }
        }

        // Start health check timer
        private bool StartHealthCheck()
        {
            // Connect sets IsConnected first so this guard passes during connection.
            if (!IsConnected)
                return false;
            
            HealthCheckCounter = 0;
            _timerHealthCheck.Start();
            _shouldEnableHealthCheckTimer = true;
            return true;
        }

        // Stop health check timer
        private async Task<bool> StopHealthCheckAsync()
        {
            // Clearing the flag keeps an in-flight tick's finally from re-enabling the timer; the
            // loop then waits in 100 ms steps until that tick ends.
            _timerHealthCheck.Stop();
            _timerHealthCheck.Enabled = false;
            _shouldEnableHealthCheckTimer = false;

            while (isHealthCheckRunning)
            {
                await Task.Delay(100);
            }
            return true;
        }

        // Polling
        private async Task PollingAsync()
        {
            // The polling timer is not disabled during a tick, so with AutoReset it keeps firing;
            // this flag drops ticks that arrive while one is still running.
            if (isPollingRunning)
                return;

            isPollingRunning = true;
            try
            {
                lock (es2pLock)
                {
                    //random returns for polling
                    var lowTime = 0L;
                    var bigTime = 0L;

                    // Bands by seconds since polling started: up to 10 s gives 30000..49999, up to
                    // 20 s gives -30000..-10001, later gives -300..-101; a tick 15 s after start,
                    // for example, yields values in the middle band.
                    if ((DateTime.Now - dateTime).TotalSeconds <= 10)
                    {
                        lowTime = new Random().Next(30000, 50000);
                        bigTime = new Random().Next(30000, 50000);
                    }
                    else if ((DateTime.Now - dateTime).TotalSeconds <= 20)
                    {
                        lowTime = new Random().Next(-30000, -10000);
                        bigTime = new Random().Next(-30000, -10000);
                    }
                    else
                    {
                        lowTime = new Random().Next(-300, -100);
                        bigTime = new Random().Next(-300, -100);
                    }
                    var temp = new Random().Next(1, 30);
                    
                    var outputValue = new ES2PResult<XCRX_OutputValue>
                    {
                        IsSuccess = true,
                        Result = new XCRX_OutputValue(lowTime, bigTime, temp)
                    };

                    if (!outputValue.IsSuccess || outputValue.Exception != null)
                        throw outputValue.Exception;

                    var measureTime = DateTime.Now;

                    // The timestamp is taken after the values are generated, and the same
                    // timestamp is passed to both item services.
                    SensorMeasurementItem = new XCRXMeasurementItem(measureTime, outputValue.Result.Temperature, outputValue.Result);

                    // add item to logging measurement item service
                    sensorMeasurementItemsLogging.AddItem(SensorMeasurementItem,measureTime,enableAverage: false);

                    // add item to live chart measurement item service
                    sensorMeasurementItemsLiveChart.AddItem(SensorMeasurementItem, measureTime, isAveragingEnabled);
                }

                // The counter reset, the counter increment and the event all run after the lock is
                // released, on the thread-pool thread of this tick.
                badMessagesPolling = 0;
                PollingCounter++;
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

            // Checked after isPollingRunning has cleared, so StopPollingAsync does not wait on
            // this tick; three failures in a row stop polling and report the connection as lost.
            if (badMessagesPolling >= 3)
            {
                await StopPollingAsync();
                OnConnectionLost();
            }
        }

        private async Task<bool> StartPollingAsync()
        {
            if (IsConnected)
            {
                PollingCounter = 0;
                // Resetting the reference time restarts the value bands from the first band on
                // every start.
                dateTime = DateTime.Now;
                // One poll runs and finishes before the timer starts, so a first item exists
                // without waiting 250 ms.
                await PollingAsync();
                _timerPolling.Start();
                _shouldEnablePollingTimer = true;
                return true;
            }
            return false;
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


        // get metadata
        private void GetSensorMetadata()
        {
            lock (es2pLock)
            {
                FirmwareProtocolVersion = new FirmwareProtocolVersion();
                // Accepts LCRX, QCRX and QCRA; NA passes without change and any other type throws.
                // Because Connect calls this, Create with another type throws before the health
                // check starts. FirmwareProtocolVersion is replaced with a new default instance on
                // every call.
                SensorTypeModel sensorTypeModel = SensorType;
                if (sensorTypeModel.SensorType == ES2P.SensorType.LCRX || sensorTypeModel.SensorType == ES2P.SensorType.QCRX || sensorTypeModel.SensorType == ES2P.SensorType.QCRA)
                {
                    var sensorType = SensorType.SensorType;
                    if (sensorType == ES2P.SensorType.LCRX || sensorType == ES2P.SensorType.QCRX || sensorType == ES2P.SensorType.QCRA)
                    {
                        if (SensorType.SensorType != sensorTypeModel.SensorType)
                            throw new Exception($"SensorType mismatch!\nSelected sensor: {SensorType}\nDetected sensor: {sensorTypeModel.SensorType}");
                    }

                    // load SensorTypeModel
                    SensorType = sensorTypeModel;
                }
                else if (sensorTypeModel.SensorType != ES2P.SensorType.NA)
                    throw new Exception($"Wrong sensor type!");
            }
        }

        // Connect, disconnect
        public void Connect(string serialNumber)
        {
            // Set before the metadata check and StartHealthCheck, because StartHealthCheck returns
            // false while disconnected; if the metadata check throws, IsConnected remains true and
            // no health check runs.
            IsConnected = true;
            GetSensorMetadata();
            StartHealthCheck();
        }


        public async Task DisconnectAsync()
        {
            try
            {
                // Cleared first so no loop can be restarted during shutdown; exceptions from
                // stopping the loops are swallowed.
                IsConnected = false;
                await StopHealthCheckAsync();
                await StopPollingAsync();
            }
            catch (Exception)
            {
            }
        }


        // Read output value once
        public async Task<TValue> ReadOutputValueAsync<TValue>() where TValue : IOutputValue
        {
            // Runs on the thread pool under the lock with times in 100..9999 and a temperature in
            // 1..29; the cast through object throws InvalidCastException when TValue cannot hold
            // an XCRX_OutputValue.
            return await Task.Run(() =>
            {
                lock (es2pLock)
                { 
                    var lowTime = new Random().Next(100, 10000);
                    long bigTime = new Random().Next(100, 10000);
                    var temp = new Random().Next(1, 30);

                    var outputValue = new ES2PResult<XCRX_OutputValue>
                    {
                        IsSuccess = true,
                        Result = new XCRX_OutputValue(lowTime, bigTime, temp)
                    };

                    return (TValue)(object)outputValue.Result;
                }
            });
        }

        // Reload sensor metadata
        public async Task ReloadSensorMetaDataAsync()
        {
            // Runs the same type check as Connect, on the thread pool, so a disallowed sensor type
            // surfaces as a faulted task.
            await Task.Run(() => { GetSensorMetadata(); });
        }


        // Load sensor data
        public Task<List<string>> LoadSensorDataAsync()
        {
            // Yields an empty list; the catch supplies a list holding the message only if starting
            // the task throws.
            try
            {
                // return the known XCRXs
                return Task.Run(() => { return new List<string>(); });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new List<string>() { ex.Message });
            }
        }

        // Enable polling / Start polling
        public async Task<bool> EnablePollingAsync(bool start)
        {
            // Health check is stopped before polling starts so only one loop runs; true is
            // returned even when StartPollingAsync returns false because the mock is disconnected.
            if (start)
            {
                PollingCounter = 0;
                await StopHealthCheckAsync();
                await StartPollingAsync();
            }
            else
            {
                await StopPollingAsync();
                // StartHealthCheck runs synchronously; Task.FromResult only wraps its result, and
                // that result is discarded.
                await Task.FromResult(StartHealthCheck());
            }
            return true;
        }

        // Enable health check / Start health check
        public async Task<bool> EnableHealthCheckAsync(bool start)
        {
            // Mirror of EnablePollingAsync: polling is stopped before the health check starts, and
            // true is returned regardless of StartHealthCheck's result.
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

        // Clear Measurement items
        public void ClearMeasurementItems(SensorMeasurementItemServiceMode mode)
        {
            // Logging and Charting select the matching list; any other mode throws
            // NotSupportedException.
            if (mode == SensorMeasurementItemServiceMode.Logging)
                sensorMeasurementItemsLogging.ClearList();
            else if (mode == SensorMeasurementItemServiceMode.Charting)
                sensorMeasurementItemsLiveChart.ClearList();
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// These methods are not async, so the NotSupportedException is thrown on the call itself
        /// rather than returned as a faulted task.
        /// </summary>
        public Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode)
        {
            throw new NotSupportedException();
        }

        public Task<bool> SetOutputTypeAsync(OutputType outputType)
        {
            throw new NotSupportedException();
        }

        // Sample measurement items average buffer
        public void SetAvgWindowSize(int windowSize)
        {
            // Only the live-chart service gets the window; logging items are never averaged.
            sensorMeasurementItemsLiveChart.SetAvgWindowSize(windowSize);
        }

        public void EnableAveraging(bool isEnabled)
        {
            // Read on each poll, so the change takes effect from the next live-chart item.
            isAveragingEnabled = isEnabled;
        }


        // Switches
        public Task<List<ISwitchParameterValue>> ReadSwitchParametersAsync(SwitchId switchId)
        {
            // As with the measurement-mode methods, switch operations throw at call time instead
            // of returning a faulted task.
            throw new NotSupportedException();
        }

        public Task<bool> WriteSwitchParametersAsync(SwitchId switchId, List<ISwitchParameterValue> commands)
        {
            throw new NotSupportedException();
        }

        public Task AutoRequestSwitchStatusAsync(bool enable)
        {
            throw new NotSupportedException();
        }
    }
}
