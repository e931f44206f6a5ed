/*
 * Output stage type of a switch, numbered from zero.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

public enum SwitchHardwareType : byte
{
    NPN = 0,
    PNP = 1,
    PushPull = 2
}
