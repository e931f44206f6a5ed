namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// Zero is not a member, so default(ChecksumType) matches no checksum kind.
    /// </summary>
    public enum ChecksumType : byte
    {
        /// <summary>
        /// 8 bit modular arithmetic sum of data (XOR tick-sum) 
        /// </summary>
        Add11 = 0x01,

        /// <summary>
        /// 8 bit modular arithmetic sum of data word (tick-sum) 
        /// </summary>
        Add12 = 0x02,

        /// <summary>
        /// 8 bit modular arithmetic sum of data dwords (tick-sum) 
        /// </summary>
        Add14 = 0x03,

        /// <summary>
        /// 16 bit modular arithmetic sum of data bytes (tick-sum)  
        /// </summary>
        Add22 = 0x04,

        /// <summary>
        /// 16 bit modular arithmetic sum of data words (tick-sum) 
        /// </summary>
        Add24 = 0x05,

        /// <summary>
        /// 16 bit modular arithmetic sum of data dwords (tick-sum) 
        /// </summary>
        Add44 = 0x06,

        /// <summary>
        /// 16 bit CRC 
        /// Polynomial generator: x^16 + x^15 + x^2 + x^0
        /// </summary>
        CRC16 = 0x07,

        /// <summary>
        /// 16 bit CCITT-CRC  
        /// Polynomial generator: x^16 + x^12 + x^5 + x^0 
        /// </summary>
        CRC16Citt = 0x08,

        /// <summary>
        /// 32 bit CRC 
        /// Polynomial generator: 
        /// x^32 + x^26 + x^23 + x^22 + x^16 + x^12 + x^11 + x^10 + x^8 + x^7 + x^5 + x^4 + x^2 + x^1 +x^0
        /// </summary>
        CRC32 = 0x09,

        /// <summary>
        /// Placed at 0xFF, which leaves 0x0A to 0xFE unused between it and CRC32.
        /// </summary>
        User = 0xFF
    }
}
