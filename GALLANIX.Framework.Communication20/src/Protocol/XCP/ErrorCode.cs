namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// Zero is CmdSynch, not success. Success is NoError at 0xFF, so never test a result against
    /// zero.
    /// </summary>
    public enum ErrorCode : byte
    {
        CmdSynch = 0x00,
        CmdBusy = 0x10,
        DaqActive = 0x11,
        PgmActive = 0x12,
        CmdUnknown = 0x20,
        CmdSyntax = 0x21,
        OutOfRange = 0x22,
        WriteProtected = 0x23,
        AccessDenied = 0x24,
        AccessLocked = 0x25,
        PageNotValid = 0x26,
        ModeNotValid = 0x27,
        SegmentNotValid = 0x28,
        Sequence = 0x29,
        DaqConfig = 0x2A,
        MemoryOverflow = 0x30,
        Generic = 0x31,
        Verfiy = 0x32,
        ResourceTemporaryNotAccessible = 0x33,

        /// <summary>
        /// (0xFF is not returned on the error queue, 
        /// but can be returned by a command to indicate that no error has occurred)
        /// </summary>
        NoError = 0xFF
    }
}
