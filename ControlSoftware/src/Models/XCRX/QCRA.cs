/*
 * Declares the QCRA sensor model as a two-wire device on the V5_0 interface voltage. CreateSensor
 * records the sensor number and builds its connection through XCRX_Base.Create, using the QCRA
 * type mapped by SensorTypeModel.
 */
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.XCRX
{
    public class QCRA : Sensor.ISensor
    {
        public int SensorNo { get; private set; }

        public static InterfaceVoltage InterfaceVoltage => InterfaceVoltage.V5_0;

        public static TransmissionType TransmissionType => TransmissionType.TwoWire;

        public Sensor.IConnect CreateSensor(int sensorNo)
        {
            SensorNo = sensorNo;
            return XCRX_Base.Create(Helper.SensorTypeModel.FromGALLANIXSensorType(SensorType.QCRA), InterfaceVoltage, TransmissionType, SensorNo);
        }
    }
}
