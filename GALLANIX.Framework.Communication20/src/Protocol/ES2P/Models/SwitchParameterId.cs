/*
 * Byte identifiers of switch parameters, from 0x01 to 0x0B; each one is read or written for a
 * given switch.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

public enum SwitchParameterId : byte
{
    Logic = 0x01,
    Mode = 0x02,
    HardwareType = 0x03,
    SetPointXValue = 0x04,
    SetPointYValue = 0x05,
    ResetPointXValue = 0x06,
    ResetPointYValue = 0x07,
    Hysteresis = 0x08,
    DelaySetPoint = 0x09,
    DelayResetPoint = 0x0A,
    MinimumPulseWidth = 0x0B
}
