/*
 * Internal XCP service request codes: reset or text.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    enum ServiceRequest : byte
    {
        Reset = 0x00,
        Text = 0x01
    }
}
