/*
 * Internal packet identifiers for XCP responses, errors, events and service requests.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    enum Pid : byte
    {
        RES = 0xFF,
        Error = 0xFE,
        Event = 0xFD,
        Service = 0xFC
    }
}
