namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// Intel is zero, so an unset byte order means LSB first.
    /// </summary>
    public enum ByteOrder
    {
        Intel = 0x00,  //LSB first
        Motorola = 0x01,  //LSB last
    }
}
