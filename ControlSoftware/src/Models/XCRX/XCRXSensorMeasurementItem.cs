/*
 * A serializable snapshot of one processed reading: a sequence count, timestamps, sensor
 * temperature, the capacitive and resistance values, and optional averages. The Create overloads
 * copy the temperature and values out of an XCRXMeasurementItem. Json.NET rebuilds instances
 * through the private JsonConstructor and fills the private setters marked JsonProperty.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace ControlSoftware.Models.XCRX;
public class XCRXSensorMeasurementItem : ISensorMeasurementItem
{
    [JsonProperty]
    public float SensorTemp { get; private set; }
    [JsonProperty]
    public double Capacitive { get; private set; }
    [JsonProperty]
    public double Resistance { get; private set; }

    [JsonProperty]
    public DateTime TimeStamp { get; private set; }
    [JsonProperty]
    public TimeSpan TS { get; private set; }
    [JsonProperty]
    public int Count { get; private set; }
    /// <summary>
    /// Lacking JsonProperty, this private-setter value is written out but not restored on
    /// deserialization, so it reads 0 after a round trip.
    /// </summary>
    public int TsDiff { get; private set; }
    [JsonProperty]
    public double AvgCapacitive { get; private set; }
    [JsonProperty]
    public double AvgWinCapacitive { get; private set; }
    [JsonProperty]
    public double AvgResistive { get; private set; }
    [JsonProperty]
    public double AvgWinResistive { get; private set; }

    [JsonConstructor]
    private XCRXSensorMeasurementItem(int count, DateTime timeStamp, TimeSpan timeSpan, float sensorTemp, double capacitive, double resistance)
    {
        Count = count;
        TimeStamp = timeStamp;
        TS = timeSpan;
        SensorTemp = sensorTemp;
        Capacitive = capacitive;
        Resistance = resistance;
    }

    // Static factory method (instead of overloaded constructor)
    public static XCRXSensorMeasurementItem Create(int count, DateTime timeStamp, TimeSpan timeSpan, IMeasurementItem measurementItem, int tsDiff)
    {
        // The cast throws InvalidCastException for any other IMeasurementItem type; a null item
        // passes the cast and then fails on the property access. The item's own TimeStamp is not
        // copied, since the timeStamp argument is used instead, and the four averages stay 0.
        var item = (XCRXMeasurementItem)measurementItem;
        return new XCRXSensorMeasurementItem(count, timeStamp, timeSpan, item.SensorTemp, item.OutputValue.Capacitive, item.OutputValue.Resistance)
        {
            TsDiff = tsDiff
        };
    }

    /// <summary>
    /// Same as the first overload, but also stores the four averages.
    /// </summary>
    public static XCRXSensorMeasurementItem Create(int count, DateTime timeStamp, TimeSpan timeSpan,IMeasurementItem measurementItem, int tsDiff, double avgCapacitive, double avgWinCapacitive, double avgResistive, double avgWinResistive)
    {
        var item = (XCRXMeasurementItem)measurementItem;
        return new XCRXSensorMeasurementItem(count, timeStamp, timeSpan, item.SensorTemp, item.OutputValue.Capacitive, item.OutputValue.Resistance)
        {
            TsDiff = tsDiff,
            AvgCapacitive = avgCapacitive,
            AvgWinCapacitive = avgWinCapacitive,
            AvgResistive = avgResistive,
            AvgWinResistive = avgWinResistive
        };
    }
}
