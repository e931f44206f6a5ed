/*
 * Byte codes for measurement technology and for calibrated or raw mutual and self modes. The
 * values are not contiguous, so no ordering can be assumed.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public enum MeasurementMode : byte
    {
        NA = 0x30,
        capaTEC2 = 0x32,            // capaTEC2 Technology
        capaTEC4 = 0x34,            // capaTEC4 Technology
        MUTUAL_CALIBRATED = 0x43,
        SELF_CALIBRATED = 0x44,
        MUTUAL_RAW = 0x4D,
        SELF_RAW = 0x53,
    }
}
