namespace gallanix.tools.devices.labjack;
/// <summary>
/// Represents a configuration model for a LabJack DIO.
/// This class encapsulates the name, allowed directions, bit number, and analog name associated with a LabJack DIO configuration.
/// </summary>
public class LabJackDioConfigModel
{
    /// <summary>
    /// Gets the name of the DIO configuration.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the directions allowed for the DIO configuration.
    /// </summary>
    public LabJackInterface.DIRECTION[] AllowedDirections { get; }

    /// <summary>
    /// Gets the bit number of the DIO configuration.
    /// </summary>
    public int BitNo { get; }

    /// <summary>
    /// Gets the analog name of the DIO configuration.
    /// </summary>
    public string AnalogName { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabJackDioConfigModel"/> class.
    /// </summary>
    /// <param name="name">The name of the DIO configuration.</param>
    /// <param name="allowedDirections">The directions allowed for the DIO configuration.</param>
    /// <param name="bitNo">The bit number of the DIO configuration.</param>
    /// <param name="analogName">The analog name of the DIO configuration.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="name"/> or <paramref name="allowedDirections"/> is null, or when <paramref name="analogName"/> is empty although the analog direction is allowed.</exception>
    public LabJackDioConfigModel(string name, LabJackInterface.DIRECTION[] allowedDirections, int bitNo, string analogName)
    {
        Name = name ?? throw new ArgumentNullException(nameof(name));
        AllowedDirections = allowedDirections ?? throw new ArgumentNullException(nameof(allowedDirections));
        BitNo = bitNo;
        if (allowedDirections.Contains(LabJackInterface.DIRECTION.Analog) && string.IsNullOrEmpty(analogName))
        {
            throw new ArgumentNullException(nameof(analogName));
        }
        AnalogName = analogName;
    }
}
