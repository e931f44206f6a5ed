/*
 * Sensor model codes; NA is zero, which is also the value of an unassigned SensorType.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public enum SensorType : byte
    {
        NA = 0x00,
        CapFill96 = 0x01,
        CapFill25 = 0x02,
        Tof2D = 0x03,
        Custom = 0x04,
        LCRX = 0x05,
        QCRX = 0x06,
        QCRA = 0x07,
    }
}
