/*
 * How a switch evaluates: disabled, single point or window.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

public enum SwitchMode : byte
{
    Disabled = 0,
    SinglePoint = 1,
    Window = 2,
}
