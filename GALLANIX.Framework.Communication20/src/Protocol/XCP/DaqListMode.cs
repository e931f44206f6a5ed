namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// Each value is a single bit (0x01, 0x02, 0x10, 0x20), so they can be OR-combined into one
    /// mode byte.
    /// </summary>
    public enum DaqListMode : byte
    {
        /// <summary>
        /// alternating ODT Number-mode 
        /// </summary>
        Alternating = 0x01,

        /// <summary>
        /// direction-mode, otherwise stim mode 
        /// </summary>
        Direction = 0x02,

        /// <summary>
        /// Timestamp available and fixed
        /// </summary>
        Timestamp = 0x10,

        /// <summary>
        /// PID off
        /// </summary>
        PidOff = 0x20
    }
}
