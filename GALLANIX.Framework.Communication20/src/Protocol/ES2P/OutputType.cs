/*
 * Output channel codes; NA is zero, the default for an unset value.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public enum OutputType : byte
    {
        NA = 0x00,
        PWM = 0x01,
        Serial = 0x02,
        I2C = 0x03,
        SWITCH = 0x04,
    }
}
