/*
 * PWM frequency codes from 100 Hz to 1000 Hz; NA is zero, the enum default.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public enum PwmFrequency: byte
    {
        NA = 0x00,
        Hz100 = 0x01,
        Hz250 = 0x02,
        Hz500 = 0x03,
        Hz750 = 0x04,
        Hz1000 = 0x05,
    }
}
