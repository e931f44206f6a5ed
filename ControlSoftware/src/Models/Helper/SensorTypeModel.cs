using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// Model class of sensor types
/// </summary>
/// <remarks>
/// It is X-CRX specific
/// </remarks>
public class SensorTypeModel
{
    /// <summary>
    /// Sensor type
    /// </summary>
    public SensorType SensorType { get; private set; }
    /// <summary>
    /// Name of <see cref="SensorType"/>
    /// </summary>
    public string Name { get; private set; } = string.Empty;

    /// <summary>
    /// Create SensorTypeModel from GALLANIX sensor type
    /// </summary>
    /// <param name="sensorType"></param>
    /// <returns></returns>
    public static SensorTypeModel FromGALLANIXSensorType(SensorType sensorType)
    {
        // Name is the enum's ToString text: a defined member gives its identifier and an undefined
        // numeric value gives its digits.
        return new SensorTypeModel
        {
            SensorType = sensorType,
            Name = sensorType.ToString()
        };
    }
}
