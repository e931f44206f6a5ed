/*
 * Turns raw flags into read-only settings. A bool selects the byte order and a bit array selects
 * the address granularity, while the block-mode and optional flags are stored as given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class CommModeBasic
    {
        public ByteOrder ByteOrder { get; }
        public AddressGranularity AddressGranularity { get; }
        public bool SlaveBlockMode { get; }
        public bool Optional { get; }

        public CommModeBasic() { }

        public CommModeBasic(bool byteOrder, BitArray addressGranularity, bool slaveBlockMode, bool optional)
        {
            // False maps to Intel and true to Motorola.
            if (!byteOrder)
            {
                this.ByteOrder = ByteOrder.Intel;
            }
            else
            {
                this.ByteOrder = ByteOrder.Motorola;
            }

            // BitArray.CopyTo packs bit 0 into the lowest bit of the byte, so bits [true, false]
            // give 1 and select Word; more than eight bits do not fit the one-byte target and
            // CopyTo throws.
            byte[] adrGranularity = new byte[1];
            addressGranularity.CopyTo(adrGranularity, 0);
            switch (adrGranularity[0])
            {
                case 0:
                    this.AddressGranularity = AddressGranularity.Byte;
                    break;
                case 1:
                    this.AddressGranularity = AddressGranularity.Word;
                    break;
                case 2:
                    this.AddressGranularity = AddressGranularity.DWord;
                    break;
                case 3:
                    this.AddressGranularity = AddressGranularity.Reserved;
                    break;
            }

            this.SlaveBlockMode = slaveBlockMode;
            this.Optional = optional;
        }
    }
}
