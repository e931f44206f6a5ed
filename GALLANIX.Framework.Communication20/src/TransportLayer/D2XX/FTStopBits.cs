namespace GALLANIX.Framework.Communication20.TransportLayer.D2XX
{


    /// <summary>
    /// Stop bits.
    /// </summary>
    public enum FTStopBits : byte
    {

        /// <summary>
        /// 1 stop bit
        /// </summary>
        One = 0,

        /// <summary>
        /// 2 sop bits
        /// </summary>
        Two = 2
    }
}
