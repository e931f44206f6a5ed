/*
 * Holds display strings for sensor names, signal labels and table columns, and looks up
 * calibration constant sets by sensor type and calibration type.
 */
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.LCPB;

public static class LCPBConstants
{
    /// <summary>
    /// Each supported sensor type has one Factory and one Customer set; the same instance is
    /// returned on every lookup.
    /// </summary>
    private static Dictionary<SensorType, Dictionary<CalibrationType, LCPB_CalibrationConstants>> CalibrationConstants = new()
    {
        { SensorType.CapFill25, new()
            {
                { CalibrationType.Factory, new LCPB025D_FactoryCalibrationConstants() },
                { CalibrationType.Customer, new LCPB025D_CustomerCalibrationConstants() }
            }
        },
        { SensorType.CapFill96 , new()
            {
                { CalibrationType.Factory, new LCPB096D_FactoryCalibrationConstants() },
                { CalibrationType.Customer, new LCPB096D_CustomerCalibrationConstants() }
            }
        },
        {SensorType.Custom, new()
            {
                { CalibrationType.Factory, new LCPBCustom_FactoryCalibrationConstants() },
                { CalibrationType.Customer, new LCPBCustom_CustomerCalibrationConstants() }
            }
        }
    };

    public const string Raw = "Raw";
    public const string Compensated = "Compensated";

    public const string SignalTemp = "Temperature [°C]";
    public const string SignalcapaTEC2 = "capaTEC2";
    public const string SignalcapaTEC4 = "capaTEC4";
    public const string SignalDutyCycle = "Duty Cycle [%]";


    public const string LCPB025D = "LCPB025D";
    public const string LCPB096D = "LCPB096D";
    public const string LCPBCustom = "LCPB Custom";

    public const string OneWire = "OneWire";
    public const string TwoWire = "TwoWire";

    /// <summary>
    /// Raw labels append " Raw" to the signal name, while compensated labels are the bare name,
    /// e.g. "capaTEC2 Raw" and "capaTEC2".
    /// </summary>
    public const string SignalcapaTEC2Raw = $"{SignalcapaTEC2} {Raw}";
    public const string SignalcapaTEC2Compensated = $"{SignalcapaTEC2}";
    public const string SignalcapaTEC4Raw = $"{SignalcapaTEC4} {Raw}";
    public const string SignalcapaTEC4Compensated = $"{SignalcapaTEC4}";

    /// <summary>
    /// Any combination not in the table, such as SensorType.NA, throws KeyNotFoundException instead
    /// of returning null.
    /// </summary>
    public static LCPB_CalibrationConstants GetCalibrationConstants(SensorType sensorType, CalibrationType calibrationType)
    {
        if (CalibrationConstants.TryGetValue(sensorType, out var calibrationTypes)
            && calibrationTypes.TryGetValue(calibrationType, out var calibrationConstants))
        {
            return calibrationConstants;
        }
        else
        {
            throw new KeyNotFoundException($"Calibration constants not found for sensor type {sensorType} and calibration type {calibrationType}");
        }
    }

    /// <summary>
    /// Unlike the const strings above, these are static fields and can be reassigned at runtime.
    /// </summary>
    public static string Timestamp = "Timestamp";
    public static string No = "No.";
    public static string TotalTime = "Total Time [ms]";

    public static string SignalPercentageMeasurement = "Percentage Measurement";
}
