/*
 * Extends the generic sensor connection with LCPB state and commands: measurement mode, PWM limit,
 * latest measurement item, factory and customer calibration data, and serial number with
 * production week. Mode, PWM limit and output type setters report success as a bool. Calibration
 * and serial-number calls wrap their result in SensorResult, and CalibrationType picks the factory
 * or customer set.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ControlSoftware.Models.LCPB;

public interface ILCPBBase : IConnect
{
    MeasurementModeModel MeasurementMode { get; }
    PwmLimitModel PwmLimit { get; }
    LCPB_MeasurementItem SensorMeasurementItem { get; }
    LCPB_CalibrationData FactoryCalibrationData { get; }
    LCPB_CalibrationData CustomerCalibrationData { get; }
    SerialNoProdWeekModel SerialNoProdWeek { get; }

    /// <summary>
    /// Logging and live-chart items come as separate pairs of latest item and full list, matching
    /// the two SensorMeasurementItemServiceMode values that IConnect.ClearMeasurementItems takes.
    /// </summary>
    LCPBSensorMeasurementItem ActualLoggingSensorMeasurementItem { get; }
    List<LCPBSensorMeasurementItem> AllLoggingSensorMeasurementItems { get; }
    LCPBSensorMeasurementItem ActualLiveChartSensorMeasurementItem { get; }
    List<LCPBSensorMeasurementItem> AllLiveChartSensorMeasurementItems { get; }

    Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode);
    Task<bool> SetPwmLimitAsync(PwmLimitModel pwmLimit);
    Task<bool> SetOutputTypeAsync(OutputType outputType);

    Task<SensorResult<bool>> SetCalibrationDataAsync(CalibrationType calibrationType, LCPB_CalibrationData calibrationData);
    Task<SensorResult<LCPB_CalibrationData>> GetCalibrationDataAsync(CalibrationType calibrationType);
    SensorResult<bool> SaveSerialNumber(SerialNoProdWeekModel serialNoProdWeekModel);

    void SetAvgWindowSize(int windowSize);
    void EnableAveraging(bool isEnabled);
}
