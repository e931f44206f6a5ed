namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

/// <summary>
/// Interface for querying switch parameter metadata including response lengths and parameter types.
/// </summary>
public interface ISwitchParameterMetadata
{
    /// <summary>
    /// Gets the expected response length in bytes for reading a parameter.
    /// </summary>
    /// <param name="parameterId">The parameter ID.</param>
    /// <returns>The expected response length in bytes.</returns>
    int GetResponseLength(byte parameterId);

    /// <summary>
    /// Gets whether a parameter represents a point value (needs scaling).
    /// </summary>
    /// <param name="parameterId">The parameter ID.</param>
    /// <returns>True if the parameter is a point value (SetPointX/Y, ResetPointX/Y).</returns>
    bool IsPointParameter(byte parameterId);

    /// <summary>
    /// Gets whether a parameter represents a timing value (needs 10ms scaling).
    /// </summary>
    /// <param name="parameterId">The parameter ID.</param>
    /// <returns>True if the parameter is a timing value (DelaySetPoint, DelayResetPoint, MinimumPulseWidth).</returns>
    bool IsTimingParameter(byte parameterId);

    /// <summary>
    /// Gets whether a parameter is an enum value (Logic, Mode, HardwareType).
    /// </summary>
    /// <param name="parameterId">The parameter ID.</param>
    /// <returns>True if the parameter is an enum type.</returns>
    bool IsEnumParameter(byte parameterId);
}
