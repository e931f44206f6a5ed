namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// AbsoluteMode is zero, so it is the default when unset.
    /// </summary>
    public enum ProgramClearAccessMode : byte
    {
        /// <summary>
        /// Range independent clear mode 
        /// </summary>
        AbsoluteMode = 0x00,

        /// <summary>
        /// Range dependent clear mode 
        /// </summary>
        Functional = 0x01,
    }
}
