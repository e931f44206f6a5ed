/*
 * Records one raw reading, sensor temperature and output value, with its timestamp. Instances can
 * only be created inside this assembly, through the internal constructor, and
 * XCRXSensorMeasurementItem.Create casts to this type. ToString joins the three values with
 * commas.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System;

namespace ControlSoftware.Models.XCRX;
public class XCRXMeasurementItem : IMeasurementItem
{
    internal XCRXMeasurementItem(DateTime timeStamp, float sensorTemp, XCRX_OutputValue outputValue)
    {
        TimeStamp = timeStamp;
        SensorTemp = sensorTemp;
        OutputValue = outputValue;
    }
    public DateTime TimeStamp { get; set; }
    public float SensorTemp { get; private set; }
    public XCRX_OutputValue OutputValue { get; private set; }

    public override string ToString()
    {
        return $"{TimeStamp}, {SensorTemp}, {OutputValue}";
    }
}
