namespace GALLANIX.Framework.Communication20.Protocol.XCP;

/// <summary>
/// Seed is zero, so an unset mode reads as Seed.
/// </summary>
public enum SeedMode : byte
{
    /// <summary>
    /// Get seed
    /// </summary>
    Seed = 0x00,

    /// <summary>
    /// Get remaining seed length
    /// </summary>
    Remaining = 0x01
}
