/*
 * Models the two-wire LCPB sensor at a fixed 5 V interface voltage and builds its connection
 * through LCPBBase.Create.
 */
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Interface;

namespace ControlSoftware.Models.LCPB;

public class LCPBTwoWire : ISensor
{
    public int SensorNo { get; private set; }
    public static InterfaceVoltage InterfaceVoltage => InterfaceVoltage.V5_0;
    public static TransmissionType TransmissionType => TransmissionType.TwoWire;

    /// <summary>
    /// The number is stored first, so SensorNo reports the last value passed in, and it is then
    /// handed to LCPBBase.Create along with both static settings.
    /// </summary>
    public IConnect CreateSensor(int sensorNo)
    {
        SensorNo = sensorNo;
        return LCPBBase.Create(
            InterfaceVoltage,
            TransmissionType, SensorNo);
    }
}
