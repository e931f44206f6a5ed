namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

// SW1/SW2
public enum SwitchId : byte
{
    SW1 = 0x01,
    SW2 = 0x02,

    // Names the Control Software uses for the same values
    Switch1 = SW1,
    Switch2 = SW2
}
