/*
 * Drives one LCPB sensor through an ES2P protocol object. It connects or takes over an open
 * connection, reads the sensor's metadata into properties, and then runs timer-driven loops,
 * switched with EnablePollingAsync and EnableHealthCheckAsync. The health-check loop reads the IC
 * temperature every 100 ms. The polling loop reads the output value and the temperature at
 * PollingInterval, turns each reading into a measurement item stored in a logging list and a
 * live-chart list, and then fires PollingFinishedEvent. Both loops and the sensor commands take
 * es2pLock so protocol exchanges do not interleave, and repeated loop failures stop the loop,
 * clear IsConnected and raise ConnectionLostEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Timers;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace ControlSoftware.Models.LCPB
{
    /// <summary>
    /// Instances come only from Create or CreateIsConnected, because the constructor is private.
    /// </summary>
    public class LCPBBase : ILCPBBase, IConnect
    {
        #region private

        /// <summary>
        /// Drives HealthCheckAsync; each run disables it and the finally block re-enables it, so
        /// checks do not stack up.
        /// </summary>
        private Timer _timerHealthCheck;
        private Timer _timerPolling;
        /// <summary>
        /// Counts consecutive failed health-check reads; any success resets it to 0, and two in a
        /// row count as a lost connection.
        /// </summary>
        private int badMessagesHealthCheck = 0;
        /// <summary>
        /// Counts consecutive failed polls; any success resets it to 0, and three in a row count as
        /// a lost connection.
        /// </summary>
        private int badMessagesPolling = 0;
        /// <summary>
        /// Set while a cycle is in progress; the Stop methods wait on these flags, and PollingAsync
        /// uses its flag to drop ticks that arrive during a running poll.
        /// </summary>
        private bool isHealthCheckRunning = false;
        private bool isPollingRunning = false;
        private IES2PProtocolDifBase _es2p;
        private SensorInterface _sensorInterface;
        /// <summary>
        /// Cleared by the Stop methods, so that a cycle finishing after the stop does not switch
        /// its timer back on in its finally block.
        /// </summary>
        private bool _shouldEnableHealthCheckTimer = true;
        private bool _shouldEnablePollingTimer = true;
        private readonly object es2pLock = new object(); // <- WICHTIG: Object, nicht static
        private int pollingInterval = 200; // Default-Wert
        private string serialNumber;
        /// <summary>
        /// Receives every polled item without averaging; the live-chart service below gets the same
        /// item together with the averaging flag.
        /// </summary>
        private SensorMeasurementItemService<LCPBSensorMeasurementItem> sensorMeasurementItemsLogging = new SensorMeasurementItemService<LCPBSensorMeasurementItem>();
        private SensorMeasurementItemService<LCPBSensorMeasurementItem> sensorMeasurementItemsLiveChart = new SensorMeasurementItemService<LCPBSensorMeasurementItem>();
        /// <summary>
        /// Count successful cycles since the last start; pollingCounter appears in the trace
        /// output.
        /// </summary>
        private double pollingCounter;
        private double healthCheckCounter;
        
        /// <summary>
        /// Read on each poll, so a change applies from the next measurement item on.
        /// </summary>
        private bool isAveragingEnabled;

        #endregion

        #region ILCPBBase

        public string Name { get; private set; }
        public SensorTypeModel SensorType { get; private set; }
        public MeasurementModeModel MeasurementMode { get; private set; }
        public PwmLimitModel PwmLimit { get; private set; }
        public FirmwareProtocolVersion FirmwareProtocolVersion { get; private set; } = new FirmwareProtocolVersion();
        public GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version HardwareVersion { get; private set; } = new GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version();
        public LCPB_CalibrationData FactoryCalibrationData { get; private set; } = new LCPB_CalibrationData();
        public LCPB_CalibrationData CustomerCalibrationData { get; private set; } = new LCPB_CalibrationData();
        public TransmissionType TransmissionType { get; private set; }
        public InterfaceVoltage InterfaceVoltage { get; private set; } = InterfaceVoltage.V5_0;
        public int SensorNo { get; }

        public int PollingInterval
        {
            get => pollingInterval;
            set
            {
                // Clamps to the SensorConstants bounds before applying the value to the timer; a
                // value below MinPollingInterval is stored as MinPollingInterval, and the getter
                // returns the clamped value, not the requested one.
                pollingInterval = value < SensorConstants.MinPollingInterval ? SensorConstants.MinPollingInterval : value > SensorConstants.MaxPollingInterval ? SensorConstants.MaxPollingInterval : value;

                _timerPolling.Interval = pollingInterval;
            }
        }

        /// <summary>
        /// Set true by Connect or CreateIsConnected; cleared by DisconnectAsync and by a loop that
        /// gives up.
        /// </summary>
        public bool IsConnected { get; private set; }
        public SerialNoProdWeekModel SerialNoProdWeek { get; private set; } = new SerialNoProdWeekModel();

        public event ConnectionLost ConnectionLostEvent;
        public event PollingFinished PollingFinishedEvent;

        /// <summary>
        /// The item built by the last successful poll; it is replaced inside the lock and stays
        /// null until the first poll succeeds.
        /// </summary>
        public LCPB_MeasurementItem SensorMeasurementItem { get; private set; }

        public LCPBSensorMeasurementItem ActualLoggingSensorMeasurementItem => sensorMeasurementItemsLogging.ActualSensorMeasurementItem;
        public List<LCPBSensorMeasurementItem> AllLoggingSensorMeasurementItems => sensorMeasurementItemsLogging.SensorMeasurementItems;

        public LCPBSensorMeasurementItem ActualLiveChartSensorMeasurementItem => sensorMeasurementItemsLiveChart.ActualSensorMeasurementItem;
        public List<LCPBSensorMeasurementItem> AllLiveChartSensorMeasurementItems => sensorMeasurementItemsLiveChart.SensorMeasurementItems;

        #endregion

        /// <summary>
        /// Only builds the two timers, both disabled, and stores the transport settings; no
        /// protocol object exists yet, so the loops must not run until Connect or CreateIsConnected
        /// supplies one.
        /// </summary>
        private LCPBBase(InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            _timerHealthCheck = new Timer
            {
                AutoReset = true,
                Enabled = false,
                Interval = 100
            };
            // The handler returns at once and the check itself runs on the thread pool.
            _timerHealthCheck.Elapsed += (sender, e) => Task.Run(async () => await HealthCheckAsync());

            // Interval reads the getter, which returns the 200 ms field default, because the
            // clamping setter is not used here.
            _timerPolling = new Timer
            {
                AutoReset = true,
                Enabled = false,
                Interval = PollingInterval
            };            
            // Records the gap since the previous tick in DiffTemp before starting the poll; ticks
            // that arrive while a poll is still running are measured too, even though PollingAsync
            // returns at once for them.
            _timerPolling.Elapsed += (sender, e) => 
            {      
                DateTime now = DateTime.Now;
                TimeSpan timeDifference = now - _lastEventTime;
                DiffTemp += $"Zeitdifferenz: {timeDifference.TotalMilliseconds} ms\r\n";

                _lastEventTime = now;

                Task.Run(() => PollingAsync(diff: timeDifference.TotalMilliseconds));
                
            };
            
            // Starts the gap measurement, so the first recorded difference spans from construction
            // to the first polling tick.
            _lastEventTime = DateTime.Now;

            InterfaceVoltage = interfaceVoltage;
            TransmissionType = transmissionType;
            SensorNo = sensorNo;
        }

        private DateTime _lastEventTime;
        /// <summary>
        /// Collects one text line per polling tick with the measured gap between ticks.
        /// </summary>
        public string DiffTemp { get; private set; }

        #region public

        /// <summary>
        /// Returns an unconnected instance; Connect must succeed before any sensor command or loop
        /// can be used.
        /// </summary>
        public static LCPBBase Create(InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
        {
            return new LCPBBase(interfaceVoltage, transmissionType, sensorNo);
        }

        /// <summary>
        /// Takes over a connection opened elsewhere and brings the instance straight into the
        /// health-check state.
        /// </summary>
        public static LCPBBase CreateIsConnected(SensorTypeModel sensorTypeModel, InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo, IES2PProtocolDifBase es2pProtocolDifBase, SensorInterface sensorInterface)
        {
            var lcpb = new LCPBBase(interfaceVoltage, transmissionType, sensorNo)
            {
                _es2p = es2pProtocolDifBase,
                _sensorInterface = sensorInterface,
                SensorType = sensorTypeModel,
                IsConnected = true
            };

            // Order matters: the protocol object must already be assigned for the metadata read,
            // and IsConnected must already be true, because StartHealthCheck refuses to start
            // otherwise.
            lcpb.GetSensorMetadata();
            lcpb.StartHealthCheck();

            return lcpb;
        }

        /// <summary>
        /// Called from a loop after it has stopped its own timer; DisconnectAsync clears
        /// IsConnected without raising this event.
        /// </summary>
        private void OnConnectionLost()
        {
            IsConnected = false;
            ConnectionLostEvent?.Invoke();
        }

        #endregion

        #region Healthcheck

        /// <summary>
        /// One health-check cycle: a temperature read inside the lock, counted as a success or a
        /// failure.
        /// </summary>
        private async Task HealthCheckAsync()
        {
            isHealthCheckRunning = true;
            // Disabled for the duration, so the auto-resetting timer does not fire again while
            // this cycle waits on the lock or on the sensor.
            _timerHealthCheck.Enabled = false;

            try
            {
                lock (es2pLock)
                {
                    var pollingTask = _es2p.GetSensorTemperature_IC();

                    // An unsuccessful result is turned into an exception so that the catch block
                    // counts it as a bad message.
                    if (pollingTask.IsSuccess == false || pollingTask.Exception is not null)
                        throw pollingTask.Exception;

                    badMessagesHealthCheck = 0;
                    healthCheckCounter++;
                }
            }
            catch (Exception ex)
            {
                badMessagesHealthCheck++;
            }
            finally
            {
                // Re-arms only while the loop is still wanted; StopHealthCheckAsync clears the
                // flag first.
                if (_shouldEnableHealthCheckTimer)
                    _timerHealthCheck.Enabled = true;

                isHealthCheckRunning = false;
            }

            // Runs after the finally block has cleared isHealthCheckRunning, so
            // StopHealthCheckAsync does not wait on this very cycle. The failure count goes 1 then
            // 2, so the second consecutive failure ends the loop.
            if (badMessagesHealthCheck >= 2)
            {
                await StopHealthCheckAsync();
                OnConnectionLost();
            }
        }

        /// <summary>
        /// Returns false and leaves the timer off when not connected; the first check comes one 100
        /// ms interval after the start.
        /// </summary>
        private bool StartHealthCheck()
        {
            if (IsConnected)
            {
                healthCheckCounter = 0;
                _timerHealthCheck.Start();
                _shouldEnableHealthCheckTimer = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the re-enable flag and then waits in 100 ms steps until a running check finishes,
        /// so no health-check read is in progress once it returns.
        /// </summary>
        private async Task<bool> StopHealthCheckAsync()
        {
            _timerHealthCheck.Stop();
            _timerHealthCheck.Enabled = false;
            _shouldEnableHealthCheckTimer = false;

            while (isHealthCheckRunning)
                await Task.Delay(100);

            return true;
        }

        #endregion

        #region PollingValues

        /// <summary>
        /// One polling cycle: reads the output value, derives duty cycle and percentage from it
        /// with the current mode and PWM limits, reads the IC temperature, then records the
        /// combined item.
        /// </summary>
        private async Task PollingAsync(double diff = 0)
        {
            // Drops this tick if another poll is still running; the timer keeps firing, so a poll
            // slower than the interval skips intervals instead of queuing them.
            if (isPollingRunning)
                return;

            isPollingRunning = true;

            try
            {
                lock (es2pLock)
                {
                    // Taken inside the lock, so the timestamp marks when this poll got access to
                    // the sensor, not when the timer fired.
                    var startTime = DateTime.Now;
                    var pollingTask = _es2p.ReadOutputValue_RO<LCPB_OutputValue>();

                    if (pollingTask.IsSuccess == false || pollingTask.Exception is not null)
                        throw pollingTask.Exception;

                    Trace.WriteLine( $"Polling SensorNo: {SensorNo} / {serialNumber}... {pollingCounter} ({pollingTask.Result})");

                    var dutyCycle = CalculateDutyCycle(pollingTask.Result, MeasurementMode.MeasurementMode, PwmLimit);
                    var percentage = CalculatePercentageMeasurementValue(pollingTask.Result, MeasurementMode.MeasurementMode, PwmLimit);

                    var pollingTask2 = _es2p.GetSensorTemperature_IC();

                    if (pollingTask2.IsSuccess == false || pollingTask2.Exception is not null)
                        throw pollingTask2.Exception;

                    // Both reads must succeed before the item is built; if the second fails,
                    // SensorMeasurementItem keeps its previous value.
                    SensorMeasurementItem = new LCPB_MeasurementItem(startTime,
                        pollingTask2.Result,
                        pollingTask.Result,
                        dutyCycle,
                        percentage);                   

                    // The same item goes to both services; only the live-chart service receives
                    // the averaging flag.
                    sensorMeasurementItemsLogging.AddItem(SensorMeasurementItem, startTime, false);
                    sensorMeasurementItemsLiveChart.AddItem(SensorMeasurementItem, startTime, isAveragingEnabled);
                }

                badMessagesPolling = 0;
                pollingCounter++;

                // Handlers run one after another outside the lock, each on the thread pool and
                // awaited. An exception from a handler reaches the catch block and counts as a bad
                // poll, and isPollingRunning stays set meanwhile, so slow handlers also suppress
                // ticks.
                if(PollingFinishedEvent is not null)
                {
                    foreach(var handler in PollingFinishedEvent.GetInvocationList())
                    {
                        await Task.Run(() => handler.DynamicInvoke());
                    }                   
                }
            }
            catch (Exception ex)
            {
                badMessagesPolling++;
            }
            finally
            {
                if (_shouldEnablePollingTimer)
                    _timerPolling.Enabled = true;

                isPollingRunning = false;
            }

            // Three consecutive failures end polling. As with the health check, this runs after
            // the finally block so StopPollingAsync does not wait on this cycle, and the
            // health-check loop is not restarted here.
            if (badMessagesPolling >= 3)
            {
                await StopPollingAsync();
                OnConnectionLost();
            }
        }

        /// <summary>
        /// Resets the counter and performs one poll at once, so a first measurement exists before
        /// the first timer interval elapses, then starts the timer.
        /// </summary>
        private async Task<bool> StartPollingAsync()
        {
            if (IsConnected)
            {
                pollingCounter = 0;

                await PollingAsync(diff: 0);

                _timerPolling.Start();
                _shouldEnablePollingTimer = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as StopHealthCheckAsync: clear the re-enable flag, then wait in 100 ms
        /// steps until a running poll has finished.
        /// </summary>
        private async Task<bool> StopPollingAsync()
        {
            _timerPolling.Stop();
            _timerPolling.Enabled = false;
            _shouldEnablePollingTimer = false;

            while (isPollingRunning)
                await Task.Delay(100);

            return true;
        }

        #endregion

        #region Sensor metadata

        /// <summary>
        /// Reads all metadata in one locked sequence. Each call's Result is taken as it is, except
        /// the serial number, which replaces the stored model only when the read succeeded.
        /// </summary>
        private void GetSensorMetadata()
        {
            lock (es2pLock)
            {
                FirmwareProtocolVersion = _es2p.GetFirmwareVersion_IV().Result;

                SensorType = SensorTypeModel.FromGALLANIXSensorType(_es2p.GetSensorType_IT().Result);

                // A null or NA type leaves Name unchanged. Any type other than the three below
                // throws, which aborts the rest of the read and leaves the later properties at
                // their earlier values.
                if (SensorType is not null && SensorType.SensorType != GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.NA)
                {
                    switch (SensorType.SensorType)
                    {
                        case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill25:
                            Name = LCPBConstants.LCPB025D;
                            break;

                        case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill96:
                            Name = LCPBConstants.LCPB096D;
                            break;

                        case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.Custom:
                            Name = LCPBConstants.LCPBCustom;
                            break;

                        default:
                            throw new Exception("SensorType not supported!");
                    }
                }

                HardwareVersion = _es2p.GetHardwareVersion_IH().Result;

                MeasurementMode = MeasurementModeModel.FromGALLANIXMeasurementMode(_es2p.GetMeasurementMode_IM<MeasurementMode>().Result);

                PwmLimit = PwmLimitModel.FromGALLANIXPwmLimit(_es2p.GetPwmThresholdValues_IB().Result);

                FactoryCalibrationData = _es2p.ReadFactoryCalibration_PR<LCPB_CalibrationData>().Result;
                CustomerCalibrationData = _es2p.GetCustomerCalibrationDataset_IK<LCPB_CalibrationData>().Result;

                var serialNoProdWeekModelResult = _es2p.GetSNandProdWeek_IS();

                if (serialNoProdWeekModelResult.IsSuccess)
                    SerialNoProdWeek = SerialNoProdWeekModel.FromGALLANIXSerialNoProdWeek(serialNoProdWeekModelResult.Result);
            }
        }

        /// <summary>
        /// Maps the active channel's compensated value linearly from Lower to 10 and from Upper to
        /// 90, then clamps the result to 10..90. With Lower 1000 and Upper 2000, delta is -1000,
        /// and a value of 1500 gives (-800 × (1500 − 2000) / −1000 + 900) / 10 = 50. A value of
        /// 1000 gives 10 and 2000 gives 90, and equal limits give 90.
        /// </summary>
        private static long CalculateDutyCycle(LCPB_OutputValue output, MeasurementMode measurementMode, PwmLimitModel pwmLimit)
        {
            long kapChannelValue = 0;

            if (output is null)
                return 0;

            if (pwmLimit is null)
                return 0;

            switch (measurementMode)
            {
                // Any other measurement mode leaves the channel value at 0.
                case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2:
                    kapChannelValue = output.capaTEC2.Compensated;
                    break;

                case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4:
                    kapChannelValue = output.capaTEC4.Compensated;
                    break;
            }

            long utx = kapChannelValue;
            long unten = pwmLimit.Lower;
            long oben = pwmLimit.Upper;

            long delta = unten - oben;

            long result = 0;

            if (delta == 0)
            {
                result = 90;
            }
            else
            {
                double dutyCycle = ((-800 * ((double)utx - oben)) / (double)delta + 900) / 10;
                
                // Guards against a non-finite quotient before the conversion, because
                // Convert.ToInt32 throws on NaN or infinity.
                if (double.IsNaN(dutyCycle) || double.IsInfinity(dutyCycle))
                    result = 90;
                else
                    result = Convert.ToInt32(Math.Round(dutyCycle));
            }
                                                                                                                             
            result = result > 90 ? 90 : result;
            result = result < 10 ? 10 : result;

            return result;
        }


        /// <summary>
        /// Expresses the channel value as a percentage of the PWM window, (value − Lower) / (Upper
        /// − Lower) × 100, without clamping. With limits 1000 and 2000, a value of 1500 gives 50,
        /// 2500 gives 150 and 900 gives −10. The cast truncates toward zero, and a window narrower
        /// than 1e-6 returns 0.
        /// </summary>
        private static long CalculatePercentageMeasurementValue(LCPB_OutputValue output, MeasurementMode measurementMode, PwmLimitModel pwmLimit)
        {
            long kapChannelValue = 0;

            if (output is null)
                return 0;

            switch (measurementMode)
            {
                case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2:
                    kapChannelValue = output.capaTEC2.Compensated;
                    break;

                case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4:
                    kapChannelValue = output.capaTEC4.Compensated;
                    break;
            }

            float measurementValue = kapChannelValue;
            float mvfactor = pwmLimit.Upper - pwmLimit.Lower;
            float mvOffset = pwmLimit.Lower;

            if (Math.Abs(mvfactor) < 1e-6f)
                return 0;

            return (long)(((mvOffset - measurementValue) / mvfactor) * (-1f) * 100f);
        }

        #endregion

        /// <summary>
        /// Does nothing when already connected. The serial number selects the sensor through
        /// ManualSensorConnect, and the interface is stored before the success check, so it is kept
        /// even when connecting fails and the exception is thrown.
        /// </summary>
        public void Connect(string serialNumber)
        {
            if (IsConnected)
                return;

            var manualSensorConnect = new ManualSensorConnect(transmissionType: TransmissionType, interfaceVoltage: InterfaceVoltage);

            var manualConnectRes = manualSensorConnect.LCPB_Connect(serialNo: serialNumber);

            _sensorInterface = manualSensorConnect.SensorInterface;

            if (!manualConnectRes.Item1)
                throw new Exception("Connection failed!");

            _es2p = manualConnectRes.Item2;

            // Set before the metadata read and the health-check start, because StartHealthCheck
            // depends on it.
            IsConnected = true;

            GetSensorMetadata();
            StartHealthCheck();
        }

        /// <summary>
        /// Clears IsConnected first so neither loop can be restarted meanwhile, then waits for both
        /// loops to finish their current cycle before closing the link. The 100 ms pause separates
        /// the protocol disconnect from closing and powering down the interface. Errors during
        /// teardown are ignored, and ConnectionLostEvent is not raised.
        /// </summary>
        public async Task DisconnectAsync()
        {
            IsConnected = false;

            await StopHealthCheckAsync();
            await StopPollingAsync();

            try
            {
                _es2p?.Disconnect();
                await Task.Delay(100);

                _sensorInterface?.Close();
                _sensorInterface?.PowerDown();
            }
            catch (Exception ex)
            {
            }
        }

        #region Interface implementations

        /// <summary>
        /// Writes the mode and then reads it back, so MeasurementMode holds what the sensor
        /// reports; later polls use it to choose the channel. A rejected write leaves the property
        /// unchanged and returns false.
        /// </summary>
        public Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode)
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    if (_es2p.SetMeasurementMode_SM(mode: mode.MeasurementMode).Result)
                    {
                        var res = _es2p.GetMeasurementMode_IM<GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode>().Result;
                        MeasurementMode = MeasurementModeModel.FromGALLANIXMeasurementMode(res);
                        return true;
                    }
                    else
                        return false;
                }
            });
        }

        /// <summary>
        /// Writes the limits and reads them back into PwmLimit, which the duty-cycle and percentage
        /// calculations of later polls use. A rejected write leaves PwmLimit unchanged.
        /// </summary>
        public Task<bool> SetPwmLimitAsync(PwmLimitModel pwmLimit)
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    if (_es2p.SetPwmThreshold_SB(lowerLimit: pwmLimit.Lower, upperLimit: pwmLimit.Upper).Result)
                    {
                        var res = _es2p.GetPwmThresholdValues_IB().Result;
                        this.PwmLimit = PwmLimitModel.FromGALLANIXPwmLimit(res);
                        return true;
                    }
                    else
                        return false;
                }
            });
        }

        /// <summary>
        /// Writes the chosen dataset and reads it back. IsSuccess means the write was accepted, and
        /// Result tells whether the read-back equals what was written. A rejected write, or a type
        /// other than Factory or Customer, returns a default SensorResult.
        /// </summary>
        public Task<SensorResult<bool>> SetCalibrationDataAsync(CalibrationType calibrationType, LCPB_CalibrationData calibrationData)
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    var sensorResult = new SensorResult<bool>();

                    switch (calibrationType)
                    {
                        case CalibrationType.Factory:
                            var setRes = _es2p.WriteFactoryCalibration_PW(calibrationData).Result;

                            if (setRes)
                            {
                                var getRes = _es2p.ReadFactoryCalibration_PR<LCPB_CalibrationData>().Result;
                                sensorResult = new SensorResult<bool>()
                                {
                                    Result = getRes.Equals(calibrationData),
                                    IsSuccess = true
                                };
                            }
                            break;

                        case CalibrationType.Customer:
                            // The customer dataset is rebuilt from each channel's gain and offset
                            // with 0f in each channel's third position, and the read-back is
                            // compared with this rebuilt copy.
                            var calibrationData2 = new LCPB_CalibrationData(calibrationData.capaTEC2.Gain,
                                calibrationData.capaTEC2.Offset,
                                0f,
                                calibrationData.capaTEC4.Gain,
                                calibrationData.capaTEC4.Offset,
                                0f);

                            if (_es2p.SetCustomerCalibrationDataset_SK<LCPB_CalibrationData>(calibrationData2).Result)
                            {
                                var getRes = _es2p.GetCustomerCalibrationDataset_IK<LCPB_CalibrationData>().Result;
                                sensorResult = new SensorResult<bool>()
                                {
                                    Result = getRes.Equals(calibrationData2),
                                    IsSuccess = true
                                };
                            }
                            break;
                    }

                    return sensorResult;
                }
            });

        }

        /// <summary>
        /// An unknown calibration type returns the fields of a freshly constructed ES2PResult.
        /// </summary>
        public Task<SensorResult<LCPB_CalibrationData>> GetCalibrationDataAsync(CalibrationType calibrationType)
        {
            return Task.Run(() =>
            {
                lock (es2pLock)
                {
                    ES2PResult<LCPB_CalibrationData> getRes = new ES2PResult<LCPB_CalibrationData>();

                    switch (calibrationType)
                    {
                        case CalibrationType.Factory:
                            getRes = _es2p.ReadFactoryCalibration_PR<LCPB_CalibrationData>();
                            break;

                        case CalibrationType.Customer:
                            getRes = _es2p.GetCustomerCalibrationDataset_IK<LCPB_CalibrationData>();
                            break;
                    }

                    return new SensorResult<LCPB_CalibrationData>()
                    {
                        Result = getRes.Result,
                        IsSuccess = getRes.IsSuccess,
                        Exception = getRes.Exception,
                        ErrorMessage = getRes.ErrorMessage
                    };
                }
            });
        }

        /// <summary>
        /// Stops both timers and sends the output type inside the lock. On success it disconnects,
        /// so the caller has to connect again afterwards.
        /// </summary>
        public Task<bool> SetOutputTypeAsync(OutputType outputType)
        {
            return Task.Run(async () =>
            {
                // polling and health check take turns: the one that ran starts again if the sensor rejects the output type
                var wasHealthCheck = _shouldEnableHealthCheckTimer;
                // Polling counts as the active loop only when the health-check flag is clear; if
                // neither flag was set, nothing is restarted after a rejected change.
                var wasPolling = _shouldEnablePollingTimer && !wasHealthCheck;

                _shouldEnablePollingTimer = false;
                _shouldEnableHealthCheckTimer = false;

                // The timers are stopped without waiting for a running cycle; the lock still keeps
                // that cycle's reads and the output-type command apart.
                _timerPolling.Stop();
                _timerHealthCheck.Stop();

                var res = false;

                lock (es2pLock)
                {
                    if (_es2p.SetOutputType_SO(outputType).Result)
                    {
                        res = true;
                    }
                    else
                        res = false;
                }

                if (res)
                {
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

                return res;


            });
        }

        /// <summary>
        /// Returns the read's Result without checking IsSuccess.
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
        /// Runs the whole metadata read on the thread pool; an unsupported sensor type surfaces as
        /// the task's exception.
        /// </summary>
        public Task ReloadSensorMetaDataAsync()
        {
            return Task.Run(() => { GetSensorMetadata(); });
        }

        /// <summary>
        /// Collects a fixed sequence of labelled readouts for display. Any exception turns into a
        /// one-item list holding its message, and the lines gathered so far are dropped.
        /// </summary>
        public async Task<List<string>> LoadSensorDataAsync()
        {
            try
            {
                return await Task.Run(() =>
                {
                    List<string> receivedData = new List<string>();

                    lock (es2pLock)
                    {
                        var fwVersionTask = _es2p.GetFirmwareVersion_IV();
                        receivedData.Add($"FW- /P-Version: {fwVersionTask.Result}");

                        var customerCalDataTask = _es2p.GetCustomerCalibrationDataset_IK<LCPB_CalibrationData>();
                        receivedData.Add($"Customer calibration: {customerCalDataTask.Result}");

                        var factoryCalDataTask = _es2p.ReadFactoryCalibration_PR<LCPB_CalibrationData>();
                        receivedData.Add($"Factory calibration: {factoryCalDataTask.Result}");

                        var sensorTypeTask = _es2p.GetSensorType_IT();
                        receivedData.Add($"Type: {sensorTypeTask.Result.ToString()}");

                        var hardwareVersionTask = _es2p.GetHardwareVersion_IH();
                        // Only the major part of the hardware version is shown.
                        receivedData.Add($"Hardware version: {hardwareVersionTask.Result.GetVersion(GALLANIX.Framework.Communication20.Protocol.ES2P.Models.VersionVersion.Major)}");

                        var outputTypeTask = _es2p.GetOutputType_IO();
                        receivedData.Add($"Output type: {outputTypeTask.Result.ToString()}");

                        var pwmFreqTask = _es2p.GetPwmFrequency_IP();
                        receivedData.Add($"Pwm frequency: {pwmFreqTask.Result}");

                        var measurementModeTask = _es2p.GetMeasurementMode_IM<GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode>();
                        receivedData.Add($"Measurement mode: {measurementModeTask.Result.ToString()}");

                        var pwmThresholdTask = _es2p.GetPwmThresholdValues_IB();
                        receivedData.Add($"Pwm threshold: {pwmThresholdTask.Result}");

                        var temperatureTask = _es2p.GetSensorTemperature_IC();
                        receivedData.Add($"Sensor temperature: {temperatureTask.Result}");

                        var i2CNodeAddressTask = _es2p.GetI2CNodeAddress_IA();
                        receivedData.Add($"I2C node address: {i2CNodeAddressTask.Result}");

                        var snAndProdWeekTask = _es2p.GetSNandProdWeek_IS();
                        receivedData.Add($"SN / production week: {snAndProdWeekTask.Result}");

                        var outputValueTask = _es2p.ReadOutputValue_RO<LCPB_OutputValue>();
                        receivedData.Add($"Output value: {outputValueTask.Result}");

                        var stmUidTask = _es2p.ReadStmUid_PU();
                        receivedData.Add($"STM UID: {stmUidTask.Result}");
                    }

                    return receivedData;
                });
            }
            catch (Exception ex)
            {
                return new List<string> { ex.Message };
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and can block on the lock until a running loop
        /// cycle finishes. The stored SerialNoProdWeek is not updated here;
        /// ReloadSensorMetaDataAsync reads it again.
        /// </summary>
        public SensorResult<bool> SaveSerialNumber(SerialNoProdWeekModel serialNoProdWeekModel)
        {
            var sendVal = new SensorResult<bool>();

            try
            {
                lock (es2pLock)
                {
                    var sendSerialNoProdWeek = SerialNoProdWeekModel.ToGALLANIXSerialNoProdWeek(serialNoProdWeekModel);
                    var result = _es2p.SetSerialNumber_PS(sendSerialNoProdWeek);
                    sendVal.IsSuccess = result.IsSuccess;
                    sendVal.Exception = result.Exception;
                    sendVal.ErrorMessage = result.ErrorMessage;
                    sendVal.Result = result.Result;
                }
            }
            catch (Exception ex)
            {
                sendVal.IsSuccess = false;
                sendVal.Exception = ex;
                sendVal.ErrorMessage = ex.Message;
            }

            return sendVal;
        }

        /// <summary>
        /// Switches between the loops, awaiting the stop of one before the other starts, so both
        /// never read at the same time. Returns true in every case, even when the start was refused
        /// because the sensor is not connected.
        /// </summary>
        public async Task<bool> EnablePollingAsync(bool start)
        {
            if (start)
            {
                await StopHealthCheckAsync();
                await StartPollingAsync();
            }
            else
            {
                await StopPollingAsync();
                // Task.FromResult only wraps the synchronous start; its bool is discarded.
                await Task.FromResult(StartHealthCheck());
            }

            return true;
        }

        /// <summary>
        /// Starting the health check stops polling first, but stopping the health check here does
        /// not start polling.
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

        /// <summary>
        /// Clears one list only; any other mode throws NotImplementedException.
        /// </summary>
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
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Affects only the live-chart service; logged items are added without averaging.
        /// </summary>
        public void SetAvgWindowSize(int windowSize)
        {
            sensorMeasurementItemsLiveChart.SetAvgWindowSize(windowSize);
        }

        public void EnableAveraging(bool isEnabled)
        {
            isAveragingEnabled = isEnabled;
        }

        #endregion
    }
}
