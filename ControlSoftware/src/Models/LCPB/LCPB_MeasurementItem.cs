/*
 * Snapshot of one LCPB reading: timestamp, sensor temperature, the two-channel output value, duty
 * cycle and percentage measurement. The constructor sets all of them once, and the private setters
 * stop outside code from changing them. LCPBSensorMeasurementItem.Create casts the generic
 * interface back to this type to read SensorTemp and OutputValue.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace ControlSoftware.Models.LCPB;

public class LCPB_MeasurementItem : IMeasurementItem
{
    public LCPB_MeasurementItem(
        DateTime timeStamp,
        double sensorTemp,
        LCPB_OutputValue outputValue,
        double dutyCycle,
        double percentageMeasurement)
    {
        TimeStamp = timeStamp;
        SensorTemp = sensorTemp;
        OutputValue = outputValue;
        DutyCycle = dutyCycle;
        PercentageMeasurement = percentageMeasurement;
    }

    public DateTime TimeStamp { get; private set; }
    public double SensorTemp { get; private set; }
    public LCPB_OutputValue OutputValue { get; private set; }

    public double DutyCycle { get; private set; }
    public double PercentageMeasurement { get; private set; }

    /// <summary>
    /// The fields are joined with semicolons, and the timestamp and numbers are formatted in the
    /// current culture.
    /// </summary>
    public override string ToString()
    {
        return $"{TimeStamp}; {SensorTemp}; {OutputValue}; {DutyCycle}; {PercentageMeasurement}";
    }
}
