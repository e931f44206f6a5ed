/*
 * Runs a one-point offset calibration on an LCPB sensor and keeps the settings, measurements and
 * result in a JSON-serializable record. The constructor looks up the default constants for the
 * sensor type and calibration type, and InitData copies the sensor's identity and version strings
 * and builds two default calibration models. StartCalibrationAsync first writes the defaults to
 * the sensor when in customer mode. It then collects a series of output readings, computes a
 * per-channel offset as target minus measured average, and writes gains, offsets and temperature
 * coefficients back. Progress is reported through MessageRaised, and failures from the sensor
 * calls come back as unsuccessful SensorResult values.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

public class OnePointCalibrationModel
{
    private ILCPBBase sensor;
    private CalibrationType calibrationType;
    private LCPB_CalibrationConstants defaultCalConstants;
    private LCPB_CalibrationData customerCalibrationData;
    private FirmwareProtocolVersion firmwareVersion;
    private GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version hardwareVersion;
    private bool isCalibrationDataLoaded;

    [JsonRequired]
    public SensorType SensorType { get; private set; }

    [JsonRequired]
    public MeasurementMode MeasurementMode { get; private set; }

    /// <summary>
    /// DateTime.Now is evaluated on every read, so a serialized record carries the time of
    /// serialization, not the time of the calibration run.
    /// </summary>
    [JsonRequired]
    public DateTime Date => DateTime.Now;

    /// <summary>
    /// Each of these averages is recomputed from MeasurementValues on every read, serialization
    /// included, so it always reflects the current measurement list.
    /// </summary>
    [JsonRequired]
    public long MeasuredValuesAvgCompensatedcapaTEC2 => MeasurementValues.AvgCompensatedcapaTEC2();

    [JsonRequired]
    public long MeasuredValuesAvgRawcapaTEC2 => MeasurementValues.AvgRawcapaTEC2();

    [JsonRequired]
    public long MeasuredValuesAvgCompensatedcapaTEC4 => MeasurementValues.AvgCompensatedcapaTEC4();

    [JsonRequired]
    public long MeasuredValuesAvgRawcapaTEC4 => MeasurementValues.AvgRawcapaTEC4();

    public LCPB_CalibrationConstants DefaultCalConstants => defaultCalConstants;

    [JsonRequired]
    public CalibrationType CalibrationType { get; private set; }

    /// <summary>
    /// Holds the editable settings the run uses: targets, gains, temperature coefficients,
    /// Repetitions and Delay. LoadCalibrationDataFromSensorAsync overwrites it with the sensor's
    /// customer data, and InitData replaces it with a fresh default.
    /// </summary>
    [JsonRequired]
    public LCPB_CalibrationModel CalibrationValuesModel { get; internal set; }
    /// <summary>
    /// A second default model built from the same constants. Edits to CalibrationValuesModel do not
    /// reach it, so the reset written before a customer calibration always uses the defaults.
    /// </summary>
    private LCPB_CalibrationModel defaultCalData;

    [JsonRequired]
    public string SensorName { get; private set; } = string.Empty;

    [JsonRequired]
    public string ProtocolVersion { get; private set; } = string.Empty;

    [JsonRequired]
    public string FirmwareVersion { get; private set; } = string.Empty;

    [JsonRequired]
    public string HardwareVersion { get; private set; } = string.Empty;

    [JsonRequired]
    public string InterfaceVoltage { get; private set; } = string.Empty;

    [JsonRequired]
    public string TransmissionType { get; private set; } = string.Empty;

    [JsonRequired]
    public MeasurementValueModel MeasurementValues { get; private set; } = new();

    [JsonRequired]
    public LCPB_CalibrationData CalibratedCalibrationModel { get; private set; } = new();

    public event EventHandler<string>? MessageRaised;
    
    /// <summary>
    /// Throws ArgumentNullException when sensor is null or when LCPBConstants has no constants for
    /// this sensor type and calibration type.
    /// </summary>
    public OnePointCalibrationModel(ILCPBBase sensor, CalibrationType calibrationType)
    {
        this.sensor = sensor ?? throw new ArgumentNullException(nameof(sensor), "sensor is null");
        this.calibrationType = calibrationType;

        defaultCalConstants = LCPBConstants.GetCalibrationConstants(this.sensor.SensorType.SensorType, calibrationType) ?? throw new ArgumentNullException("defaultCalConstants", "lCPB_CalibrationConstants is null");

        InitData();
    }

    private void OnMessageRaised(string message)
    {
        MessageRaised?.Invoke(this, message);
    }

    /// <summary>
    /// Also called by ResetCalibrationValues, so it must leave the object fully usable on its own.
    /// It replaces CalibrationValuesModel with a new default instance, which discards user edits
    /// and loaded sensor data. The hardware version string keeps only the major part.
    /// </summary>
    private void InitData()
    {
        CalibrationType = calibrationType;
        SensorName = sensor.SensorType.Name;
        SensorType = sensor.SensorType.SensorType;
        firmwareVersion = sensor.FirmwareProtocolVersion;
        ProtocolVersion = firmwareVersion.ProtocolVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild);
        FirmwareVersion = firmwareVersion.FirmwareVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild);
        hardwareVersion = sensor.HardwareVersion;
        HardwareVersion = hardwareVersion.GetVersion(VersionVersion.Major);
        MeasurementMode = sensor.MeasurementMode.MeasurementMode;
        InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(sensor.InterfaceVoltage);
        TransmissionType = sensor.TransmissionType.ToString();

        defaultCalData = LCPB_CalibrationModel.CreateDefault(defaultCalConstants) ?? throw new ArgumentNullException("CalibrationValuesModel", "DefaultCalibrationModel is null");
        CalibrationValuesModel = LCPB_CalibrationModel.CreateDefault(defaultCalConstants) ?? throw new ArgumentNullException("CalibrationValuesModel", "DefaultCalibrationModel is null");
    }

    /// <summary>
    /// Turns the sensor health check off for the read loop and turns it on again on both paths.
    /// Five readings are read and dropped first, then Repetitions readings are kept. With
    /// Repetitions 10, that means 15 reads and 10 stored pairs per channel; zero or fewer leaves
    /// both lists empty.
    /// </summary>
    private async Task<SensorResult<MeasurementValueModel>> GetMeasurementValuesAsync()
    {
        SensorResult<MeasurementValueModel> result = new();

        try
        {
            await sensor.EnableHealthCheckAsync(false);

            for (int i = 0; i < 5; i++)
            {
                _ = await sensor.ReadOutputValueAsync<LCPB_OutputValue>();
            }

            MeasurementValueModel measurementModel = new();

            for (int i = 0; i < CalibrationValuesModel.Repetitions; i++)
            {
                OnMessageRaised(
                    $"Calibration progress: {i + 1}/{CalibrationValuesModel.Repetitions}\r\n");

                LCPB_OutputValue outputValue = await sensor.ReadOutputValueAsync<LCPB_OutputValue>();

                measurementModel.MeasuredValuescapaTEC2.Add(
                    new ValueModel { RValue = outputValue.capaTEC2.Raw, CValue = outputValue.capaTEC2.Compensated });
                measurementModel.MeasuredValuescapaTEC4.Add(
                    new ValueModel { RValue = outputValue.capaTEC4.Raw, CValue = outputValue.capaTEC4.Compensated });

                // The wait also runs after the last reading, so the total time is about
                // Repetitions times Delay plus the read times.
                await Task.Delay(CalibrationValuesModel.Delay);
            }

            await sensor.EnableHealthCheckAsync(true);

            result.Result = measurementModel;

            result.IsSuccess = true;
        }
        catch (Exception ex)
        {
            // If re-enabling the health check throws here, that exception escapes the method
            // instead of being returned in the result.
            await sensor.EnableHealthCheckAsync(true);

            result.IsSuccess = false;
            result.ErrorMessage = ex.Message;
            result.Exception = ex;
        }

        return result;
    }

    /// <summary>
    /// Factory mode takes its average from raw values and customer mode from compensated values,
    /// and only the offsets change. With target 8000 and an average of 7820, the offset is 180.
    /// Gains and temperature coefficients are copied unchanged from CalibrationValuesModel. Any
    /// other calibration type throws ArgumentOutOfRangeException, which StartCalibrationInternAsync
    /// does not catch.
    /// </summary>
    private LCPB_CalibrationData CalculateCalValues()
    {
        if (MeasurementValues == null)
        {
            throw new ArgumentNullException(nameof(MeasurementValues), "MeasurementValues is null");
        }

        long offset_CT2 = 0;
        long offset_CT4 = 0;

        if (calibrationType == CalibrationType.Factory)
        {
            long rCapaTEC2Average = MeasurementValues.AvgRawcapaTEC2();
            offset_CT2 = CalibrationValuesModel.TargetValueCT2 - rCapaTEC2Average;

            long rCapaTEC4Average = MeasurementValues.AvgRawcapaTEC4();
            offset_CT4 = CalibrationValuesModel.TargetValueCT4 - rCapaTEC4Average;
        }
        else if (calibrationType == CalibrationType.Customer)
        {
            long cCapaTEC2Average = MeasurementValues.AvgCompensatedcapaTEC2();
            offset_CT2 = CalibrationValuesModel.TargetValueCT2 - cCapaTEC2Average;


            long cCapaTEC4Average = MeasurementValues.AvgCompensatedcapaTEC4();
            offset_CT4 = CalibrationValuesModel.TargetValueCT4 - cCapaTEC4Average;
        }
        else
        {
            throw new ArgumentOutOfRangeException("calibrationType", "CalibrationType is not supported");
        }

        return new LCPB_CalibrationData(
            CalibrationValuesModel.Gain2,
            offset_CT2,
            CalibrationValuesModel.Temp2,
            CalibrationValuesModel.Gain4,
            offset_CT4,
            CalibrationValuesModel.Temp4
            );
    }

    /// <summary>
    /// The order of steps matters: in customer mode the sensor's customer data is reset to the
    /// defaults before measuring, so the readings are taken with those defaults in place. Then the
    /// readings are collected, the offsets computed and the result written. Each failure returns
    /// early with Result false, and nothing later runs.
    /// </summary>
    private async Task<SensorResult<bool>> StartCalibrationInternAsync()
    {
        SensorResult<bool> result = new();

        if (calibrationType == CalibrationType.Customer)
        {
            OnMessageRaised("Set default calibration data...\r\n");

            LCPB_CalibrationData defaultCalData = new(
            this.defaultCalData.Gain2,
            this.defaultCalData.Offset2,
            this.defaultCalData.Temp2,
            this.defaultCalData.Gain4,
            this.defaultCalData.Offset4,
            this.defaultCalData.Temp4
            );

            result = await sensor.SetCalibrationDataAsync(this.calibrationType, defaultCalData);

            if (!result.IsSuccess)
            {
                return new()
                {
                    Result = false,
                    IsSuccess = false,
                    ErrorMessage = "Error setting default calibration data!",
                    Exception = result.Exception
                };
            }

            OnMessageRaised("Default calibration data set!\r\n");
        }

        OnMessageRaised("Start measurement...\r\n");

        var measurementResult = await GetMeasurementValuesAsync();

        if(!measurementResult.IsSuccess)
        {
            return new()
            {
                Result = false,
                IsSuccess = false,
                ErrorMessage = measurementResult.ErrorMessage,
                Exception = measurementResult.Exception
            };
        }

        // This must be assigned before CalculateCalValues, which reads the averages from
        // MeasurementValues.
        MeasurementValues = measurementResult.Result;

        CalibratedCalibrationModel = CalculateCalValues();

        result = await sensor.SetCalibrationDataAsync(this.CalibrationType, CalibratedCalibrationModel);

        if (!result.IsSuccess)
        {
            return new()
            {
                Result = false,
                IsSuccess = false,
                ErrorMessage = "Error setting calibration data!",
                Exception = result.Exception
            };
        }

        OnMessageRaised("Calibration data set!\r\n");

        return result;
    }

    private async Task<SensorResult<bool>> SetDefaultCalibrationDataAsync()
    {
        LCPB_CalibrationData defaultCalData = new(
            this.DefaultCalConstants.Gain2,
            CalibrationValuesModel.Offset2,
            CalibrationValuesModel.Temp2,
            CalibrationValuesModel.Gain4,
            CalibrationValuesModel.Offset4,
            CalibrationValuesModel.Temp4
            );

        SensorResult<bool> result = await sensor.SetCalibrationDataAsync(this.calibrationType, defaultCalData);

        return result.IsSuccess ? new() { Result = true, IsSuccess = true } :
            new SensorResult<bool> { Result = false, IsSuccess = false, ErrorMessage = "Error setting default calibration data!", Exception = result.Exception };
    }

    /// <summary>
    /// Only customer mode reads calibration data from the sensor; on success the data is copied
    /// into CalibrationValuesModel. On failure CalibrationValuesModel is left unchanged and the
    /// sensor's error is passed on. Factory mode reports success without any sensor access.
    /// </summary>
    public async Task<SensorResult<bool>> LoadCalibrationDataFromSensorAsync()
    {
        SensorResult<bool> result = new();

        if (calibrationType == CalibrationType.Customer)
        {
            var calData = await sensor.GetCalibrationDataAsync(this.CalibrationType);

            if (calData.IsSuccess)
            {
                customerCalibrationData = calData.Result;
                isCalibrationDataLoaded = true;
                CalibrationValuesModel.SensorCalibrationDataToCalibrationModel(customerCalibrationData);
            }

            result.Result = calData.IsSuccess;
            result.IsSuccess = calData.IsSuccess;
            result.ErrorMessage = calData.ErrorMessage;
            result.Exception = calData.Exception;    
        }
        else
        {
            result.Result = true;
            result.IsSuccess = true;
        }


        return result;
    }

    public async Task<SensorResult<bool>> StartCalibrationAsync()
    {
        return await StartCalibrationInternAsync();
    }

    /// <summary>
    /// Callers must use the returned instance, because InitData replaces CalibrationValuesModel and
    /// any reference to the old model keeps its old values. MeasurementValues and
    /// CalibratedCalibrationModel are not reset.
    /// </summary>
    public LCPB_CalibrationModel ResetCalibrationValues()
    {
        InitData();
        return CalibrationValuesModel;
    }
}
