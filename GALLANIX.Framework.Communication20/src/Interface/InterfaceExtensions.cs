/*
 * Builds a configuration byte one bit at a time: bit 0 comes from a transmission type, bit 1 from
 * a power output state, and bits 2 and 3 from an interface voltage. Each setter takes the byte by
 * value and returns the changed copy, leaving all other bits as they were, so the calls can be
 * chained in any order.
 */
using System;

namespace GALLANIX.Framework.Communication20.Interface
{
    public static class InterfaceExtensions
    {
        /// <summary>
        /// Maps each bit index 0–7 to a named member; SetBit shifts 1 left by this value.
        /// </summary>
        public enum BytePosition
        {
            Bit0 = 0,
            Bit1 = 1,
            Bit2 = 2,
            Bit3 = 3,
            Bit4 = 4,
            Bit5 = 5,
            Bit6 = 6,
            Bit7 = 7
        }

        public static byte SetBit(this byte value, BytePosition position, bool state)
        {
            // OR sets the bit and AND with the inverted mask clears it, e.g. 0x01 with Bit1 true
            // gives 0x03, and 0x03 with Bit0 false gives 0x02.
            value = state ? (byte)(value | 1 << (int)position) : (byte)(value & ~(1 << (int)position));

            return value;
        }

        public static byte SetTransmissionType(this byte value, TransmissionType transmissionType)
        {
            // Convert.ToBoolean is true for any non-zero enum value, so only a zero value clears
            // bit 0.
            return value.SetBit(BytePosition.Bit0, Convert.ToBoolean((byte)transmissionType));
        }

        public static byte SetInterfaceVoltage(this byte value, InterfaceVoltage voltage)
        {
            // Bits 2 and 3 together encode the voltage: V3_3 sets only bit 2 and V5_0 sets only
            // bit 3. Extern and any unlisted value set both bits.
            switch (voltage)
            {
                case InterfaceVoltage.V3_3:
                    value = value.SetBit(BytePosition.Bit2, true);
                    value = value.SetBit(BytePosition.Bit3, false);
                    break;
                case InterfaceVoltage.V5_0:
                    value = value.SetBit(BytePosition.Bit2, false);
                    value = value.SetBit(BytePosition.Bit3, true);
                    break;
                case InterfaceVoltage.Extern:
                default:
                    value = value.SetBit(BytePosition.Bit2, true);
                    value = value.SetBit(BytePosition.Bit3, true);
                    break;
            }

            return value;
        }

        public static byte SetPowerOutputState(this byte value, PowerOutputState powerOutputState)
        {
            // Any non-zero state value sets bit 1 and zero clears it.
            return value.SetBit(BytePosition.Bit1, Convert.ToBoolean((int)powerOutputState));
        }
    }
}
