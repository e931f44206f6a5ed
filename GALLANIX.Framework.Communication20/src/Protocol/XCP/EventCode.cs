/*
 * Internal codes for XCP event packets. The codes skip 0x04, so they cannot be treated as
 * contiguous, and User and TransportLayer sit at the top of the byte range.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    enum EventCode: byte
    {
        ResumeMode = 0x00,
        ClearDaq = 0x01,
        StoreDaq = 0x02,
        StoreCal = 0x03,
        CommandPending = 0x05,
        DaqOverload = 0x06,
        SessionTerminated = 0x07,
        TimeSync = 0x08,
        StimTimeout = 0x09,
        Sleep = 0x0A,
        WakeUp = 0x0B,
        User = 0xFE,
        TransportLayer = 0xFF
    }
}
