namespace GALLANIX.Framework.Communication20.TransportLayer.D2XX
{


    /// <summary>
    /// Data bits
    /// </summary>
    public enum FTDataBits : byte
    {

        /// <summary>
        /// 7 data bits
        /// </summary>
        Seven = 7,

        /// <summary>
        /// 8 data bits
        /// </summary>
        Eight = 8,
    }
}
