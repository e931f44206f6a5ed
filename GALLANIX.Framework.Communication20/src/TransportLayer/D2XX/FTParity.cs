namespace GALLANIX.Framework.Communication20.TransportLayer.D2XX
{


    /// <summary>
    /// Parity.
    /// </summary>
    public enum FTParity : byte
    {

        /// <summary>
        /// No parity.
        /// </summary>
        None = 0,

        /// <summary>
        /// Odd number of bits.
        /// </summary>
        Odd = 1,

        /// <summary>
        /// Even number of bits.
        /// </summary>
        Even = 2,

        /// <summary>
        /// Mark.
        /// </summary>
        Mark = 3,

        /// <summary>
        /// Space.
        /// </summary>
        Space = 4
    }
}
