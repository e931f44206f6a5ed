namespace GALLANIX.Framework.Communication20.Interface
{

    public enum TransmissionType : byte
    {
        TwoWire = 0x00, // two wire communication (RX TX connected)
        OneWire = 0x01,  // one wire communication (RX TX not connected)

        // Names the Control Software uses for the same values
        SENT_ONCE = TwoWire,
        OnDemand = TwoWire,
    }
}
