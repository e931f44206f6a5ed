/*
 * Collects sensor-specific labels and numeric limits in one place. The string fields are fixed
 * labels and model/version pairs. GetMinMaxValues and GetSensorName switch on the sensor type to
 * return a bounds set or a short name, and both throw NotSupportedException for any type they do
 * not list. MinMaxValues carries the bounds as properties that only its constructor fills.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.XCRX;
public static class XCRXConstants
{
    /// <summary>
    /// These are static readonly fields rather than const, so they are read at run time and cannot
    /// be used as switch case labels, attribute arguments or optional parameter defaults.
    /// </summary>
    public static readonly string Temperature = "Temperature [°C]";
    public static readonly string Resistance = "Resistance";
    /// <summary>
    /// Static initializers run in textual order, so Resistance is already set here and the ??
    /// fallback never applies. Moving this line above Resistance would make it read null and yield
    /// the empty string. The same holds for PaneName_Capacitive.
    /// </summary>
    public static readonly string PaneName_Resistance = Resistance ?? "";
    public static readonly string Capacitive = "Capacitive";
    public static readonly string PaneName_Capacitive = Capacitive ?? "";
    public static readonly string PaneName_Tolerance = "Tolerance";

    public static readonly string TwoWire = "TwoWire";
    public static readonly string Timestamp = "Timestamp";
    public static readonly string No = "No.";
    public static readonly string TotalTime = "Total Time [ms]";

    /// <summary>
    /// Each model name pairs with a two-digit major version held as text, so the leading zero is
    /// kept.
    /// </summary>
    public static readonly string QCRC_A1 = "QCRC-A1";
    public static readonly string QCRC_A1_MajorVersion = "01";

    public static readonly string QCRC_A2 = "QCRC-A2";
    public static readonly string QCRC_A2_MajorVersion = "02";

    public static readonly string QCRC_A3 = "QCRC-A3";
    public static readonly string QCRC_A3_MajorVersion = "03";
    /// <summary>
    /// Null and any type not listed below reach the discard arm and throw; for null, the
    /// interpolated message shows an empty type name. A new sensor type needs a case here and in
    /// GetSensorName, because the two are separate switches.
    /// </summary>
    public static MinMaxValues GetMinMaxValues(SensorType? sensorType)
    {
        // LCRX and QCRX return the same bounds: 0 to 200000 for every capacitive and resistance
        // range, and 10 to 1000 for the medium tolerance. QCRA keeps those maxima and the
        // tolerance but lowers each range minimum to -100000, so negative readings stay in range.
        // The literals fit the int cat-fountain parameters without conversion.
        return sensorType switch
        {
            SensorType.LCRX => // LCR-B001D  
                new MinMaxValues(
                    rcMediaInfoCapacitiveMin: 0,
                    rcMediaInfoCapacitiveMax: 200000,
                    rcMediaInfoResistanceMin: 0,
                    rcMediaInfoResistanceMax: 200000,
                    rcLiveChartScaleCapacitiveMin: 0,
                    rcLiveChartScaleCapacitiveMax: 200000,
                    rcLiveChartScaleResistanceMin: 0,
                    rcLiveChartScaleResistanceMax: 200000,
                    rcLiveChartMediumToleranceMin: 10,
                    rcLiveChartMediumToleranceMax: 1000,
                    qcrACatFountainCapacitiveMin: 0,       //only for QCR-A-Sensors
                    qcrACatFountainCapacitiveMax: 200000,  //only for QCR-A-Sensors
                    qcrACatFountainResistanceMin: 0,       //only for QCR-A-Sensors
                    qcrACatFountainResistanceMax: 200000), //only for QCR-A-Sensors

            SensorType.QCRX => // QCR-B001D
                new MinMaxValues(
                    rcMediaInfoCapacitiveMin: 0,
                    rcMediaInfoCapacitiveMax: 200000,
                    rcMediaInfoResistanceMin: 0,
                    rcMediaInfoResistanceMax: 200000,
                    rcLiveChartScaleCapacitiveMin: 0,
                    rcLiveChartScaleCapacitiveMax: 200000,
                    rcLiveChartScaleResistanceMin: 0,
                    rcLiveChartScaleResistanceMax: 200000,
                    rcLiveChartMediumToleranceMin: 10,
                    rcLiveChartMediumToleranceMax: 1000,
                    qcrACatFountainCapacitiveMin: 0,       //only for QCR-A-Sensors
                    qcrACatFountainCapacitiveMax: 200000,  //only for QCR-A-Sensors
                    qcrACatFountainResistanceMin: 0,       //only for QCR-A-Sensors
                    qcrACatFountainResistanceMax: 200000), //only for QCR-A-Sensors

            // QCR-C
            SensorType.QCRA =>
                new MinMaxValues(
                    rcMediaInfoCapacitiveMin: -100000,
                    rcMediaInfoCapacitiveMax: 200000,
                    rcMediaInfoResistanceMin: -100000,
                    rcMediaInfoResistanceMax: 200000,
                    rcLiveChartScaleCapacitiveMin: -100000,
                    rcLiveChartScaleCapacitiveMax: 200000,
                    rcLiveChartScaleResistanceMin: -100000,
                    rcLiveChartScaleResistanceMax: 200000,
                    rcLiveChartMediumToleranceMin: 10,
                    rcLiveChartMediumToleranceMax: 1000,
                    qcrACatFountainCapacitiveMin: -100000,
                    qcrACatFountainCapacitiveMax: 200000,
                    qcrACatFountainResistanceMin: -100000,
                    qcrACatFountainResistanceMax: 200000),

            _ => throw new NotSupportedException($"Sensor type {sensorType} is not supported for XCRX constants."),
        };
    }
    /// <summary>
    /// Takes a non-nullable type and maps each listed type to a fixed name. Any other value throws,
    /// with the enum's name as the message.
    /// </summary>
    public static string GetSensorName(SensorType sensorType)
    {

        switch (sensorType)
        {
            case SensorType.QCRX:
                return "QCRB001D";
            case SensorType.LCRX:
                return "LCRB001D";
            case SensorType.QCRA:
                return "QCRC";
            default:
                throw new NotSupportedException(sensorType.ToString());
        }
    }

}

/// <summary>
/// A value type whose setters are private, so its values come only from the constructor;
/// default(MinMaxValues) has every bound at zero.
/// </summary>
public struct MinMaxValues
{
    public double RC_MediaInfoCapacitive_Min { get; private set; }
    public double RC_MediaInfoCapacitive_Max { get; private set; }
    public double RC_MediaInfoResistance_Min { get; private set; }
    public double RC_MediaInfoResistance_Max { get; private set; }

    public double RCLiveChartScaleCapacitive_Min { get; private set; }
    public double RCLiveChartScaleCapacitive_Max { get; private set; }
    public double RCLiveChartScaleResistance_Min { get; private set; }
    public double RCLiveChartScaleResistance_Max { get; private set; }
    public double RCLiveChartMediumToleranceMin { get; private set; }
    public double RCLiveChartMediumToleranceMax { get; private set; }

    /// <summary>
    /// Unlike the other bounds these are int, so they cannot hold fractional limits.
    /// </summary>
    public int QCRACatFountainCapacitive_Min { get; private set; }
    public int QCRACatFountainCapacitive_Max { get; private set; }
    public int QCRACatFountainResistance_Min { get; private set; }
    public int QCRACatFountainResistance_Max { get; private set; }

    /// <summary>
    /// Assigns each parameter to its property in the same order. Ten parameters are double and four
    /// are int, so a positional call with two swapped arguments of the same type still compiles.
    /// Named arguments, as in GetMinMaxValues, keep each value in its slot.
    /// </summary>
    public MinMaxValues(
        double rcMediaInfoCapacitiveMin,
        double rcMediaInfoCapacitiveMax,
        double rcMediaInfoResistanceMin,
        double rcMediaInfoResistanceMax,
        double rcLiveChartScaleCapacitiveMin,
        double rcLiveChartScaleCapacitiveMax,
        double rcLiveChartScaleResistanceMin,
        double rcLiveChartScaleResistanceMax,
        double rcLiveChartMediumToleranceMin,
        double rcLiveChartMediumToleranceMax,
        int qcrACatFountainCapacitiveMin,
        int qcrACatFountainCapacitiveMax,
        int qcrACatFountainResistanceMin,
        int qcrACatFountainResistanceMax)
    {
        RC_MediaInfoCapacitive_Min = rcMediaInfoCapacitiveMin;
        RC_MediaInfoCapacitive_Max = rcMediaInfoCapacitiveMax;
        RC_MediaInfoResistance_Min = rcMediaInfoResistanceMin;
        RC_MediaInfoResistance_Max = rcMediaInfoResistanceMax;
        RCLiveChartScaleCapacitive_Min = rcLiveChartScaleCapacitiveMin;
        RCLiveChartScaleCapacitive_Max = rcLiveChartScaleCapacitiveMax;
        RCLiveChartScaleResistance_Min = rcLiveChartScaleResistanceMin;
        RCLiveChartScaleResistance_Max = rcLiveChartScaleResistanceMax;
        RCLiveChartMediumToleranceMin = rcLiveChartMediumToleranceMin;
        RCLiveChartMediumToleranceMax = rcLiveChartMediumToleranceMax;
        QCRACatFountainCapacitive_Min = qcrACatFountainCapacitiveMin;
        QCRACatFountainCapacitive_Max = qcrACatFountainCapacitiveMax;
        QCRACatFountainResistance_Min = qcrACatFountainResistanceMin;
        QCRACatFountainResistance_Max = qcrACatFountainResistanceMax;
    }
}
