/*
 * Compile-time defaults for an ES2P connection: the serial line settings for the FTDI transport,
 * the interface wiring and voltage, and the sender and target address bytes. Because they are
 * const, their values are copied into calling assemblies at compile time.
 */
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.TransportLayer.D2XX;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public static class ConnectionDefaults
    {
        public const uint BaudRate = 115200;
        public const FTParity Parity = FTParity.None;
        public const FTDataBits DataBits = FTDataBits.Eight;
        public const FTStopBits StopBits = FTStopBits.One;
        public const TransmissionType SI_Transmission = TransmissionType.TwoWire;
        public const InterfaceVoltage SI_Voltage = InterfaceVoltage.V5_0;
        public const byte SenderAddress = 0x4D;
        public const byte TargetAddress = 0x53;
    }
}
