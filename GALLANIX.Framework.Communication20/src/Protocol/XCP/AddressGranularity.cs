namespace GALLANIX.Framework.Communication20.Protocol.XCP;

/// <summary>
/// Destination addressing mode of one 'ECU address' unit 
/// </summary>
public enum AddressGranularity : byte
{
    /// <summary>
    /// Reserved for future usage.
    /// </summary>
    Reserved = 0x00,

    /// <summary>
    /// One ECU address unit equals one byte 
    /// </summary>
    Byte = 0x01,

    /// <summary>
    /// One ECU address unit equals one word (2 bytes) 
    /// </summary>
    Word = 0x02,

    /// <summary>
    /// One ECU address unit equals one dword (4 bytes) 
    /// </summary>
    DWord = 0x04
}
