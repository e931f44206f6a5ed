namespace GALLANIX.Framework.Communication20.Interface
{
    public enum InterfaceVoltage : byte
    {
        V3_3 = 0x01,     // 3.3 V
        V5_0 = 0x02,     // 5.0 V
        Extern = 0x03,   // Extern power

        // Names the Control Software uses for the same values
        V5 = V5_0,
        _5V = V5_0,
        _5V0 = V5_0,
        _5_0_4V = V5_0,
        TTL = V5_0,
        Sensor050_090V = V5_0,
        EXTERN = Extern,
    }
}
