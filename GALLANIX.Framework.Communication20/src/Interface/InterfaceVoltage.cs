namespace GALLANIX.Framework.Communication20.Interface
{
    /// <summary>
    /// Values start at 0x01, so zero is not a defined voltage.
    /// </summary>
    public enum InterfaceVoltage : byte
    {
        V3_3 = 0x01,     // 3.3 V
        V5_0 = 0x02,     // 5.0 V
        Extern = 0x03,   // Extern power
    }
}
