namespace GALLANIX.Framework.Communication20.Interface
{

    /// <summary>
    /// TwoWire is zero, so it is the default when unset.
    /// </summary>
    public enum TransmissionType : byte
    {
        TwoWire = 0x00, // two wire communication (RX TX connected)
        OneWire = 0x01,  // one wire communication (RX TX not connected)
    }
}
