/*
 * Simulates an LCPB sensor connection in memory. Create builds the object and calls Connect, which
 * sets IsConnected, fills the metadata properties with fixed values and starts the health-check
 * timer. Health check and polling are alternative modes switched by EnablePollingAsync and
 * EnableHealthCheckAsync. Each timer's Elapsed handler runs on a pool task, and the steps touching
 * sensor data take es2pLock so they run one at a time. Polling builds random output values,
 * derives a duty cycle and a percentage from the measurement mode and PWM limits set in
 * GetSensorMetadata, and appends the item to a logging list and a live-chart list. Consecutive
 * failures (2 health checks or 3 polls) stop that mode and raise ConnectionLostEvent.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Timers;

namespace ControlSoftware.Models.LCPB;

public class LCPBBaseMock : ILCPBBase, IConnect
{
    #region SensorProperties

    /// <summary>
    /// Both services receive the same item on every poll; this one is always fed without averaging,
    /// so it keeps each reading as produced.
    /// </summary>
    private SensorMeasurementItemService<LCPBSensorMeasurementItem> sensorMeasurementItemsLogging = new();
    /// <summary>
    /// Items added here are averaged only while EnableAveraging has turned it on, using the window
    /// given to SetAvgWindowSize.
    /// </summary>
    private SensorMeasurementItemService<LCPBSensorMeasurementItem> sensorMeasurementItemsLiveChart = new();
    #endregion

    #region BackingFields

    /// <summary>
    /// Taken by the health check, polling, GetSensorMetadata and the sensor read/write methods, so
    /// these steps never interleave and a poll never sees metadata half-replaced.
    /// </summary>
    private readonly object es2pLock = new();

    private System.Timers.Timer _timerHealthCheck;
    private System.Timers.Timer _timerPolling;
    private int pollingInterval = 50;
    /// <summary>
    /// Consecutive failure counts: any success resets its counter to 0, and reaching 2 (health
    /// check) or 3 (polling) ends that mode and reports the connection as lost.
    /// </summary>
    private int badMessagesHealthCheck = 0;
    private int badMessagesPolling = 0;
    public string Name { get; private set; }
    public SensorTypeModel SensorType { get; private set; }
    public MeasurementModeModel MeasurementMode { get; private set; }
    public PwmLimitModel PwmLimit { get; private set; }
    public FirmwareProtocolVersion FirmwareProtocolVersion { get; private set; } = new FirmwareProtocolVersion();
    public GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version HardwareVersion { get; private set; } = new GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version();
    public LCPB_CalibrationData FactoryCalibrationData { get; private set; } = new LCPB_CalibrationData();
    public LCPB_CalibrationData CustomerCalibrationData { get; private set; } = new LCPB_CalibrationData();
    public SerialNoProdWeekModel SerialNoProdWeek { get; private set; } = new SerialNoProdWeekModel();
    public GALLANIX.Framework.Communication20.Interface.InterfaceVoltage InterfaceVoltage { get; private set; } = GALLANIX.Framework.Communication20.Interface.InterfaceVoltage.V5_0;
    public TransmissionType TransmissionType { get; private set; }
    public int SensorNo { get; }
    public int PollingInterval
    {
        get { return pollingInterval; }
        set
        {
            pollingInterval = 50;
            _timerPolling.Interval = pollingInterval;
        }
    }
    public LCPB_MeasurementItem SensorMeasurementItem { get; private set; }
    public LCPBSensorMeasurementItem ActualLoggingSensorMeasurementItem => sensorMeasurementItemsLogging.ActualSensorMeasurementItem;
    public List<LCPBSensorMeasurementItem> AllLoggingSensorMeasurementItems => sensorMeasurementItemsLogging.SensorMeasurementItems;
    public LCPBSensorMeasurementItem ActualLiveChartSensorMeasurementItem => sensorMeasurementItemsLiveChart.ActualSensorMeasurementItem;
    public List<LCPBSensorMeasurementItem> AllLiveChartSensorMeasurementItems => sensorMeasurementItemsLiveChart.SensorMeasurementItems;
    public bool IsConnected { get; private set; }
    private bool isHealthCheckRunning = false;
    private bool isPollingRunning = false;
    /// <summary>
    /// Read in each handler's finally block to decide whether to re-enable its timer; the Stop
    /// methods clear them so a run already in progress cannot restart a stopped timer. Both start
    /// out true even though polling has not started.
    /// </summary>
    private bool _shouldEnableHealthCheckTimer = true;
    private bool _shouldEnablePollingTimer = true;
    private string serialNumber;
    public event ConnectionLost? ConnectionLostEvent;
    public event PollingFinished? PollingFinishedEvent;
    /// <summary>
    /// Count successful cycles since the last start of each mode; the Start methods reset them to
    /// 0.
    /// </summary>
    private double pollingCounter = 0;
    private double healthCheckCounter = 0;

    private bool isAveragingEnabled = false;
    #endregion

    #region Methods

    /// <summary>
    /// Private so instances come from Create, which also connects. The health-check timer ticks
    /// every 100 ms and the polling timer takes its interval from PollingInterval, i.e. 50 ms; both
    /// start disabled.
    /// </summary>
    private LCPBBaseMock(GALLANIX.Framework.Communication20.Interface.InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
    {
        _timerHealthCheck = new System.Timers.Timer(100) { AutoReset = true, Enabled = false, };
        // The handler starts the async method and does not wait for it; overlapping runs are
        // prevented inside the handlers, not here.
        _timerHealthCheck.Elapsed += (s, e) => { Task.Run(async () => await HealthCheckAsync()); };

        _timerPolling = new System.Timers.Timer(PollingInterval) { AutoReset = true, Enabled = false, };
        _timerPolling.Elapsed += (s, e) => { Task.Run(async () => await PollingAsync()); };

        InterfaceVoltage = interfaceVoltage;
        TransmissionType = transmissionType;
        SensorNo = sensorNo;
    }

    public static LCPBBaseMock Create(GALLANIX.Framework.Communication20.Interface.InterfaceVoltage interfaceVoltage, TransmissionType transmissionType, int sensorNo)
    {
        var sensorMock = new LCPBBaseMock(interfaceVoltage, transmissionType, sensorNo);
        // Connecting here means the returned object already has metadata and a running health
        // check.
        sensorMock.Connect("123456789");
        return sensorMock;
    }

    /// <summary>
    /// IsConnected is cleared before the event fires so subscribers already see the disconnected
    /// state.
    /// </summary>
    private void OnConnectionLost()
    {
        IsConnected = false;
        ConnectionLostEvent?.Invoke();
    }

    // ############################################################## Health Check ###########################################################################
    private async Task HealthCheckAsync()
    {
        // The timer is switched off for the length of one check so AutoReset ticks cannot stack
        // up; isHealthCheckRunning lets StopHealthCheckAsync wait for this run to end.
        isHealthCheckRunning = true;
        _timerHealthCheck.Enabled = false;

        try
        {
            lock (es2pLock)
            {
                // A random value from 0 to 29, marked as successful.
                var result = new ES2PResult<double>() { Result = new Random().Next(0, 30), IsSuccess = true };

                if (result.IsSuccess == false || result.Exception != null)
                {
                    // If a failed result carried no exception, throwing null raises
                    // NullReferenceException, which the catch below counts the same way.
                    throw result.Exception;
                }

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
            // Re-enabled only if no Stop call cleared the flag while this check ran.
            if (_shouldEnableHealthCheckTimer)
                _timerHealthCheck.Enabled = true;

            isHealthCheckRunning = false;
        }

        // Checked after finally has cleared isHealthCheckRunning, because StopHealthCheckAsync
        // waits on that flag and would otherwise wait forever on this very call.
        if (badMessagesHealthCheck >= 2)
        {
            await StopHealthCheckAsync();
            OnConnectionLost();
        }
    }

    private bool StartHealthCheck()
    {
        // Returns false and leaves the timer off when not connected, e.g. after DisconnectAsync.
        if (IsConnected)
        {
            healthCheckCounter = 0;
            _timerHealthCheck.Start();
            _shouldEnableHealthCheckTimer = true;
            return true;
        }
        return false;
    }

    private async Task<bool> StopHealthCheckAsync()
    {
        _timerHealthCheck.Stop();
        _timerHealthCheck.Enabled = false;
        // Clearing the flag is what keeps a handler that is still running from switching the timer
        // back on in its finally block.
        _shouldEnableHealthCheckTimer = false;

        // Waits in 100 ms steps until a check already in progress has finished, so callers can
        // switch modes without overlap.
        while (isHealthCheckRunning)
        {
            await Task.Delay(100);
        }
        return true;
    }

    // ############################################################## Polling ###########################################################################
    private async Task PollingAsync()
    {
        // Unlike the health check, polling leaves its timer running and simply drops ticks that
        // arrive while a poll is in progress.
        if (isPollingRunning)
            return;

        isPollingRunning = true;

        try
        {
            lock (es2pLock)
            {
                var timestamp = DateTime.Now;
                // Random counts from 1000 to 9999 and from 30000 to 49999, each paired with a
                // value 500 or 50 above it, fill the four output slots.
                var tmpNum1 = new Random().Next(1000, 10000);
                var tmpNum2 = tmpNum1 + 500;
                var tmpNum3 = new Random().Next(30000, 50000);
                var tmpNum4 = tmpNum3 + 50;

                ES2PResult<LCPB_OutputValue> result = new ES2PResult<LCPB_OutputValue>() { Result = new LCPB_OutputValue(tmpNum1, tmpNum2, tmpNum3, tmpNum4), IsSuccess = true };

                if (result.IsSuccess == false || result.Exception != null)
                {
                    throw result.Exception;
                }

                // MeasurementMode and PwmLimit are set by GetSensorMetadata; before that they are
                // null, and the resulting exception counts as a failed poll.
                var dutyCycle = CalculateDutyCycle(result.Result, MeasurementMode.MeasurementMode, PwmLimit);
                var percentageMeasurementValue = CalculatePercentageMeasurementValue(result.Result, MeasurementMode.MeasurementMode, PwmLimit);
                var temperature = new Random().Next(0, 30);

                SensorMeasurementItem = new LCPB_MeasurementItem(timestamp, temperature, result.Result, dutyCycle, percentageMeasurementValue);

                var timestamp2 = DateTime.Now;
                // Logging always stores without averaging; only the live-chart list follows
                // isAveragingEnabled. Both get the same second timestamp, taken after the values
                // were computed.
                sensorMeasurementItemsLogging.AddItem(SensorMeasurementItem, timestamp2, false);
                sensorMeasurementItemsLiveChart.AddItem(SensorMeasurementItem, timestamp2, isAveragingEnabled);
            }
            // Reset, count and event happen after the lock is released, so event handlers do not
            // run while holding es2pLock.
            badMessagesPolling = 0;
            pollingCounter++;

            PollingFinishedEvent?.Invoke();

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

        // Three consecutive failures stop polling; this runs after isPollingRunning is cleared so
        // StopPollingAsync does not wait on itself. The health check is not restarted afterwards.
        if (badMessagesPolling >= 3)
        {
            await StopPollingAsync();
            OnConnectionLost();
        }
    }

    private async Task<bool> StartPollingAsync()
    {
        // One poll runs immediately so data exists before the first timer tick, which only arrives
        // after the 50 ms interval.
        if (IsConnected)
        {
            pollingCounter = 0;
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

        // Waits for a poll already in progress to finish.
        while (isPollingRunning)
        {
            await Task.Delay(100);
        }
        return true;
    }

    private void GetSensorMetadata()
    {
        // All metadata is replaced under the lock, so a concurrent poll sees either the old or the
        // new MeasurementMode and PwmLimit. The sensor type is fixed at CapFill96, so Name becomes
        // LCPB096D.
        lock (es2pLock)
        {
            FirmwareProtocolVersion = new FirmwareProtocolVersion();

            this.SensorType = SensorTypeModel.FromGALLANIXSensorType(GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill96);
            // NA leaves Name unchanged; any type other than NA, CapFill25, CapFill96 and Custom
            // throws.
            if (SensorType != null && SensorType.SensorType != GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.NA)
            {
                if (SensorType.SensorType != GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill25 &&
                    SensorType.SensorType != GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill96 &&
                    SensorType.SensorType != GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.Custom)
                    throw new Exception("SensorType not supported!");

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
                        Name = SensorType.Name;
                        break;
                }
            }

            this.HardwareVersion = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version.Create("1", "0", "0", "0");
            // capaTEC2 mode makes both calculations read the capaTEC2 compensated value.
            MeasurementMode = new MeasurementModeModel(GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2);

            this.PwmLimit = PwmLimitModel.FromGALLANIXPwmLimit(new PwmThreshold(1234, 5678));

            FactoryCalibrationData = new LCPB_CalibrationData();
            CustomerCalibrationData = new LCPB_CalibrationData();

            var serialNoProdWeekResult = new ES2PResult<SerialNoProdWeek>() { IsSuccess = true, Result = new SerialNoProdWeek(123456, 24, 45) };

            if (serialNoProdWeekResult.IsSuccess)
                this.SerialNoProdWeek = SerialNoProdWeekModel.FromGALLANIXSerialNoProdWeek(serialNoProdWeekResult.Result);
        }
    }

    /// <summary>
    /// Maps the compensated value linearly onto 10..90, with pwmLimit.Lower giving 10 and
    /// pwmLimit.Upper giving 90. The locals named Upper and Lower hold Lower and Upper, and the
    /// negative factor makes the mapping come out this way. Example with Lower 1000, Upper 2000 and
    /// value 1500: -800·(1500−2000)/(1000−2000)+900 = 500, then /10 = 50. A mode other than
    /// capaTEC2/capaTEC4 uses the value 0. Equal limits throw DivideByZeroException.
    /// </summary>
    private static long CalculateDutyCycle(LCPB_OutputValue output, MeasurementMode measurementMode, PwmLimitModel pwmLimit)
    {
        long value = 0;
        if (output is null)
            return 0;

        switch (measurementMode)
        {
            case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2:
                value = output.capaTEC2.Compensated;
                break;

            case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4:
                value = output.capaTEC4.Compensated;
                break;
        }


        long measurementValue = value;

        // Working in 100..900 and dividing by 10 at the end gives the percent, truncated toward
        // zero by integer division; the two lines below then clamp it to 10..90.
        int measurementValueZero = 100;
        int measurementValueHundred = 900;
        long measurementSignalUpper = pwmLimit.Lower;
        long measurementSignalLower = pwmLimit.Upper;

        int percent = Convert.ToInt32(((-1) * (measurementValueHundred - measurementValueZero) * (measurementValue - measurementSignalLower)
             / (measurementSignalUpper - measurementSignalLower) + measurementValueHundred) / 10);

        percent = percent > 90 ? 90 : percent;
        percent = percent < 10 ? 10 : percent;

        return percent;
    }

    /// <summary>
    /// Linear percentage between pwmLimit.Lower (0) and pwmLimit.Upper (100), computed in float and
    /// truncated by the cast, not clamped: with Lower 1000 and Upper 2000, a value of 1500 gives 50
    /// and 2500 gives 150.
    /// </summary>
    private static long CalculatePercentageMeasurementValue(LCPB_OutputValue output, MeasurementMode measurementMode, PwmLimitModel pwmLimit)
    {
        long value = 0;
        if (output is null)
            return 0;

        switch (measurementMode)
        {
            case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2:
                value = output.capaTEC2.Compensated;
                break;

            case GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4:
                value = output.capaTEC4.Compensated;
                break;
        }

        float measurementValue = value;

        float delta = pwmLimit.Upper - pwmLimit.Lower;

        return (long)(((pwmLimit.Lower - measurementValue) / delta) * -1 * 100);
    }

    /// <summary>
    /// IsConnected must be set first because StartHealthCheck does nothing otherwise; metadata is
    /// read before the first health check runs.
    /// </summary>
    public void Connect(string serialNumber)
    {
        IsConnected = true;
        GetSensorMetadata();
        StartHealthCheck();
    }

    public async Task DisconnectAsync()
    {
        try
        {
            // Cleared first so Start calls made while shutting down return false; exceptions from
            // stopping are swallowed.
            IsConnected = false;
            await StopHealthCheckAsync();
            await StopPollingAsync();
        }
        catch (Exception)
        {
        }
    }

    public Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode)
    {
        // Takes the lock like a sensor write but changes nothing and reports false;
        // MeasurementMode keeps the value set by GetSensorMetadata.
        return Task.Run(() =>
        {
            lock (es2pLock)
            {
                return false;
            }
        });
    }

    /// <summary>
    /// As with SetMeasurementModeAsync, PwmLimit stays unchanged and the result is false.
    /// </summary>
    public Task<bool> SetPwmLimitAsync(PwmLimitModel pwmLimit)
    {
        return Task.Run(() =>
        {
            lock (es2pLock)
            {
                return false;
            }
        });
    }


    /// <summary>
    /// Reports success without storing the data and without taking es2pLock.
    /// </summary>
    public Task<SensorResult<bool>> SetCalibrationDataAsync(CalibrationType calibrationType, LCPB_CalibrationData calibrationData)
    {
        return Task.Run(() =>
        {
            return new SensorResult<bool>()
            {
                IsSuccess = true,
                Result = true,
            };
        });
    }

    public Task<SensorResult<LCPB_CalibrationData>> GetCalibrationDataAsync(CalibrationType calibrationType)
    {
        return Task.Run(() =>
        {
            lock (es2pLock)
            {
                var result = new ES2PResult<LCPB_CalibrationData>();

                // Every calibration type gets the fields of a newly constructed ES2PResult, so the
                // returned SensorResult carries its default values.
                switch (calibrationType)
                {
                    case CalibrationType.Factory:
                        result = new ES2PResult<LCPB_CalibrationData>();
                        break;
                    case CalibrationType.Customer:
                        result = new ES2PResult<LCPB_CalibrationData>();
                        break;
                }
                return new SensorResult<LCPB_CalibrationData>()
                {
                    Result = result.Result,
                    IsSuccess = result.IsSuccess,
                    Exception = result.Exception,
                    ErrorMessage = result.ErrorMessage,
                };
            }
        });
    }

    public Task<bool> SetOutputTypeAsync(OutputType outputType)
    {
        return Task.Run(async () =>
        {
            // polling and health check take turns: the one that ran starts again if the sensor rejects the output type
            bool wasHealthCheck = _shouldEnableHealthCheckTimer;
            // Because both flags start out true, the health-check flag takes precedence; if
            // neither flag is set, e.g. after DisconnectAsync, both timers stay stopped
            // afterwards.
            bool wasPolling = _shouldEnablePollingTimer && !wasHealthCheck;

            _shouldEnablePollingTimer = false;
            _shouldEnableHealthCheckTimer = false;
            // Flags are cleared and timers stopped before the lock is taken, so a handler
            // finishing meanwhile cannot re-enable its timer during the change.
            _timerPolling.Stop();
            _timerHealthCheck.Stop();

            bool res = false;

            lock (es2pLock)
            {
                res = false;
            }
            // A true result disconnects; false restarts whichever mode was active before.
            if (res == true)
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

    public Task<TValue> ReadOutputValueAsync<TValue>() where TValue : IOutputValue
    {
        return Task.Run(() =>
        {
            lock (es2pLock)
            {
                var tmpNum1 = new Random().Next(1000, 10000);
                var tmpNum2 = tmpNum1 + 500;
                var tmpNum3 = new Random().Next(30000, 50000);
                var tmpNum4 = tmpNum3 + 50;

                // The cast through object compiles for any TValue; a TValue that LCPB_OutputValue
                // cannot be cast to makes the task fault with InvalidCastException.
                return (TValue)(object)new ES2PResult<LCPB_OutputValue>() { Result = new LCPB_OutputValue(tmpNum1, tmpNum2, tmpNum3, tmpNum4), IsSuccess = true }.Result;
            }
        });
    }

    public Task ReloadSensorMetaDataAsync()
    {
        return Task.Run(() =>
        {
            // Runs on a pool thread, and GetSensorMetadata takes es2pLock, so it waits for any
            // poll in progress.
            GetSensorMetadata();
        });
    }

    public Task<List<string>> LoadSensorDataAsync()
    {
        try
        {
            return Task.Run(() =>
            {
                return new List<string>();
            });
        }
        catch (Exception ex)
        {
            return Task.FromResult(new List<string> { ex.Message });
        }
    }

    public SensorResult<bool> SaveSerialNumber(SerialNoProdWeekModel serialNoProdWeekModel)
    {
        var erg = new SensorResult<bool>();

        try
        {
            lock (es2pLock)
            {
                // Conversion errors are caught below and returned in the result instead of being
                // thrown.
                var gallanixSerialNoProdWeek = SerialNoProdWeekModel.ToGALLANIXSerialNoProdWeek(serialNoProdWeekModel);

                var result = new ES2PResult<bool>() { IsSuccess = true, Result = true };
                erg.IsSuccess = result.IsSuccess;
                erg.Exception = result.Exception;
                erg.ErrorMessage = result.ErrorMessage;
                erg.Result = result.Result;
            }
        }
        catch (Exception ex)
        {
            erg.IsSuccess = false;
            erg.Exception = ex;
            erg.ErrorMessage = ex.Message;
        }

        return erg;
    }

    /// <summary>
    /// Stops one mode before starting the other, so only one timer runs. Returns true even when a
    /// Start call declined because the sensor is disconnected.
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
            await Task.FromResult(StartHealthCheck());
        }
        return true;
    }

    /// <summary>
    /// Starting the health check stops polling first; stopping it starts nothing else, so both
    /// modes are then off.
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

    public void ClearMeasurementItems(SensorMeasurementItemServiceMode mode)
    {
        // Values other than Logging and Charting throw NotImplementedException.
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
    /// The window size affects only the live-chart list; averaging itself is switched by
    /// EnableAveraging and read on each poll.
    /// </summary>
    public void SetAvgWindowSize(int windowSize) => this.sensorMeasurementItemsLiveChart.SetAvgWindowSize(windowSize);
    public void EnableAveraging(bool isEnabled) => this.isAveragingEnabled = isEnabled;

    #endregion
}
