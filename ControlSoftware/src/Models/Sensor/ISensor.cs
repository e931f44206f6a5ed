/*
 * Static abstract members fix voltage and transmission per implementing type, and CreateSensor
 * builds an IConnect for a sensor number.
 */
using GALLANIX.Framework.Communication20.Interface;

namespace ControlSoftware.Models.Sensor;

public interface ISensor
{
    int SensorNo { get; }
    static abstract InterfaceVoltage InterfaceVoltage { get; }
    static abstract TransmissionType TransmissionType { get; }

    IConnect CreateSensor(int sensorNo);
}
