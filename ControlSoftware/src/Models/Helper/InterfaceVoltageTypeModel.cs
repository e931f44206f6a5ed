/*
 * Turns each of the three known InterfaceVoltage values into a fixed display string such as
 * "5.0V"; any other value, including an undefined cast, throws NotImplementedException.
 */
using GALLANIX.Framework.Communication20.Interface;

namespace ControlSoftware.Models.Helper;

public static class InterfaceVoltageTypeModel
{
    public const string V5_0 = "5.0V";
    public const string V3_3 = "3.3V";
    public const string Extern = "Extern";

    public static string GetInterfaceVoltageString(InterfaceVoltage interfaceVoltage)
    {
        return interfaceVoltage switch
        {
            InterfaceVoltage.V5_0 => V5_0,
            InterfaceVoltage.V3_3 => V3_3,
            InterfaceVoltage.Extern => Extern,
            _ => throw new NotImplementedException(),
        };
    }
}
