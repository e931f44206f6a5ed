/*
 * Switch output logic, NO or NC, coded as three and four.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

public enum SwitchLogic : byte
{
    NO = 0x03,
    NC = 0x04
}
