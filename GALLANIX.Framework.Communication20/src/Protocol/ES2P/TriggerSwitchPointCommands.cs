/*
 * Four commands: the reset point, then the set point, for switches one and two.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public enum TriggerSwitchPointCommands
    {
        ResetPointSwitch1 = 0,
        ResetPointSwitch2 = 1,
        SetPointSwitch1 = 2,
        SetPointSwitch2 = 3
    }
}
