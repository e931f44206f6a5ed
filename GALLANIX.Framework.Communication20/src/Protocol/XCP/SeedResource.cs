namespace GALLANIX.Framework.Communication20.Protocol.XCP;

/// <summary>
/// Resource is zero, so an unset value reads as Resource.
/// </summary>
public enum SeedResource : byte
{
    /// <summary>
    /// Programming 
    /// </summary>
    Resource = 0x00,

    /// <summary>
    /// Whatever resource the seeds belong to 
    /// </summary>
    Whatever = 0x01
}
