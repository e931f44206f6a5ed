/*
 * Mode for starting, stopping or selecting a DAQ list.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public enum DaqStartStopMode
    {
        Stop = 0x00,
        Start = 0x01,
        Select = 0x02,
    }
}
