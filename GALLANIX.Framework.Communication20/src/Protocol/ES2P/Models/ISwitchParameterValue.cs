namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

/// <summary>
/// Interface for switch parameter values that can be serialized to protocol format.
/// </summary>
public interface ISwitchParameterValue
{
    /// <summary>
    /// Gets the parameter identifier.
    /// </summary>
    SwitchParameterId ParameterId { get; }

    /// <summary>
    /// Serializes the parameter value to protocol string format.
    /// The result will be combined with the parameter ID: "SV&lt;id&gt;&lt;value&gt;"
    /// </summary>
    /// <returns>The serialized parameter value string.</returns>
    string ToProtocolString();
}
