/*
 * Event arguments holding a DAQ number, an ODT number and raw bytes.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class DaqPacket : EventArgs
    {
        public byte DAQ { get; set; }
        public byte ODT { get; set; }
        public byte[] Data { get; set; }
    }
}
