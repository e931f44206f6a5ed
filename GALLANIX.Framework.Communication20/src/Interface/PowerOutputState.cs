/*
 * Two-state power output switch; Off is zero, the enum default.
 */
namespace GALLANIX.Framework.Communication20.Interface;

public enum PowerOutputState
{
    Off = 0,
    On = 1,
}
