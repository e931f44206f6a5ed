/*
 * Identifies one of two switches, numbered from one.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

// SW1/SW2
public enum SwitchId : byte
{
    SW1 = 0x01,
    SW2 = 0x02
}
