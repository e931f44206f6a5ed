/*
 * Holds one logged LCPB reading in a JSON-friendly form: sensor temperature, raw and compensated
 * values for the channels capaTEC2 and capaTEC4, optional averages, a timestamp, a time span and a
 * running count. Both Create overloads take the generic IMeasurementItem, cast it back to
 * LCPB_MeasurementItem and pass the channel values to the private constructor. Only the longer
 * overload fills the averaged and windowed fields. ToMeasurementValueModel turns an item into a
 * MeasurementValueModel that holds one raw/compensated pair per channel.
 */
using ControlSoftware.Models.Helper;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

public class LCPBSensorMeasurementItem : ISensorMeasurementItem
{
    [JsonProperty]
    public double SensorTemp { get; private set; }
    [JsonProperty]
    public double capaTEC2raw { get; private set; }
    [JsonProperty]
    public double capaTEC2AVG { get; private set; }
    [JsonProperty]
    public double capaTEC2AvgWin { get; private set; }
    [JsonProperty]
    public double capaTEC2compensated { get; private set; }
    [JsonProperty]
    public double capaTEC4raw { get; private set; }
    [JsonProperty]
    public double capaTEC4AVG { get; private set; }
    [JsonProperty]
    public double capaTEC4AvgWin { get; private set; }
    [JsonProperty]
    public double capaTEC4compensated { get; private set; }
    [JsonProperty]
    public DateTime TimeStamp { get; private set; }
    [JsonProperty]
    public TimeSpan TS { get; private set; }
    [JsonProperty]
    public int Count { get; private set; }
    /// <summary>
    /// TsDiff has a public getter, so Newtonsoft writes it by default. No constructor parameter
    /// matches it and its setter is private without JsonProperty, so a deserialized item reads back
    /// 0.
    /// </summary>
    public int TsDiff { get; private set; }

    /// <summary>
    /// Newtonsoft matches these parameters to JSON names case-insensitively. timeSpan matches no
    /// property, because the property is named TS, so TS and the four average fields are set
    /// afterwards through their JsonProperty private setters.
    /// </summary>
    [JsonConstructor]
    private LCPBSensorMeasurementItem(
        int count,
        DateTime timeStamp,
        TimeSpan timeSpan,
        double sensorTemp,
        double capaTEC2raw,
        double capaTEC2compensated,
        double capaTEC4raw,
        double capaTEC4compensated)
    {
        Count = count;
        TimeStamp = timeStamp;
        TS = timeSpan;
        SensorTemp = sensorTemp;
        this.capaTEC2raw = capaTEC2raw;
        this.capaTEC2compensated = capaTEC2compensated;
        this.capaTEC4raw = capaTEC4raw;
        this.capaTEC4compensated = capaTEC4compensated;
    }

    public static LCPBSensorMeasurementItem Create(
        int count,
        DateTime timeStamp,
        TimeSpan timeSpan,
        IMeasurementItem measurementItem,
        int tsDiff)
    {
        // A different IMeasurementItem type throws InvalidCastException here. A null item passes
        // the cast and then fails with NullReferenceException at the first property read.
        var lcpbMeasurementItem = (LCPB_MeasurementItem)measurementItem;

        // The object initializer runs after the constructor, so TsDiff is set and the four average
        // fields stay 0 with this overload.
        return new LCPBSensorMeasurementItem(
            count,
            timeStamp,
            timeSpan,
            lcpbMeasurementItem.SensorTemp,
            lcpbMeasurementItem.OutputValue.capaTEC2.Raw,
            lcpbMeasurementItem.OutputValue.capaTEC2.Compensated,
            lcpbMeasurementItem.OutputValue.capaTEC4.Raw,
            lcpbMeasurementItem.OutputValue.capaTEC4.Compensated)
        { TsDiff = tsDiff };
    }

        /// <summary>
        /// Same unpacking as the shorter overload, plus the averaged and windowed values for both
        /// channels, which the caller computes.
        /// </summary>
        public static LCPBSensorMeasurementItem Create(
        int count,
        DateTime timeStamp,
        TimeSpan timeSpan,
        IMeasurementItem measurementItem,
        double capaTEC2AVG,
        double capaTEC2AvgWin,
        double capaTEC4AVG,
        double capaTEC4AvgWin,
        int tsDiff)
    {
        var lcpbMeasurementItem = (LCPB_MeasurementItem)measurementItem;

        return new LCPBSensorMeasurementItem(
            count,
            timeStamp,
            timeSpan,
            lcpbMeasurementItem.SensorTemp,
            lcpbMeasurementItem.OutputValue.capaTEC2.Raw,
            lcpbMeasurementItem.OutputValue.capaTEC2.Compensated,
            lcpbMeasurementItem.OutputValue.capaTEC4.Raw,
            lcpbMeasurementItem.OutputValue.capaTEC4.Compensated)
        {
            capaTEC2AVG = capaTEC2AVG,
            capaTEC2AvgWin = capaTEC2AvgWin,
            capaTEC4AVG = capaTEC4AVG,
            capaTEC4AvgWin = capaTEC4AvgWin,
            TsDiff = tsDiff
        };
    }

    /// <summary>
    /// Convert.ToInt64 rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5
    /// gives 4. It throws OverflowException for NaN or values outside the long range.
    /// </summary>
    public static MeasurementValueModel ToMeasurementValueModel(LCPBSensorMeasurementItem sensorMeasurementItem)
    {
        ArgumentNullException.ThrowIfNull(sensorMeasurementItem, nameof(sensorMeasurementItem));

        // The nested initializers without new call Add on the lists that MeasurementValueModel
        // already holds, so the result has exactly one ValueModel per channel.
        MeasurementValueModel valuesModel = new()
        {
            MeasuredValuescapaTEC2 =
            {
                new ValueModel
                {
                    RValue = Convert.ToInt64(sensorMeasurementItem.capaTEC2raw),
                    CValue = Convert.ToInt64(sensorMeasurementItem.capaTEC2compensated)
                }
            },
            MeasuredValuescapaTEC4 =
            {
                new ValueModel
                {
                    RValue = Convert.ToInt64(sensorMeasurementItem.capaTEC4raw),
                    CValue = Convert.ToInt64(sensorMeasurementItem.capaTEC4compensated)
                }
            }
        };

        return valuesModel;
    }
}
