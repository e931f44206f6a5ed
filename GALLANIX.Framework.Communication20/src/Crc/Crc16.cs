namespace GALLANIX.Framework.Communication20.Crc
{
    /// <summary>
    /// CRC-16/MODBUS (polynomial 0x8005 reflected = 0xA001, initial value 0xFFFF) over an ES2P frame
    /// from the sender address to the end of the data. The low byte comes first.
    /// </summary>
    public static class Crc16
    {
        private const ushort Polynomial = 0xA001;

        public static byte[] ComputeChecksum(byte[] bytes)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x0001) != 0 ? (ushort)((crc >> 1) ^ Polynomial) : (ushort)(crc >> 1);
                }
            }
            return new[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }
    }
}
