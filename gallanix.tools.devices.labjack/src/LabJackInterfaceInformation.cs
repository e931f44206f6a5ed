namespace gallanix.tools.devices.labjack;

/// <summary>
/// Represents information about a LabJack interface.
/// </summary>
public class LabJackInterfaceInformation
{
    /// <summary>
    /// Gets or sets the device type.
    /// </summary>
    public LabJackInterface.DeviceName DeviceType { get; init; }

    /// <summary>
    /// Gets or sets the connection type.
    /// </summary>
    public LabJackInterface.ConnectionType ConnectionType { get; init; }

    /// <summary>
    /// Gets or sets the serial number.
    /// </summary>
    public int SerialNumber { get; init; } = -1;

    /// <summary>
    /// Gets or sets the IP address.
    /// </summary>
    public string IPAddress { get; init; } = string.Empty;

    /// <summary>
    /// Gets or sets the device handle.
    /// </summary>
    public int DeviceHandle { get; init; } = -1;

    /// <summary>
    /// Gets or sets a value indicating whether the device is connected.
    /// </summary>
    public bool IsConnected { get; private set; }

    /// <summary>
    /// Sets the connection status of the device.
    /// </summary>
    /// <param name="isConnected">A value indicating whether the device is connected.</param>
    internal void SetConnected(bool isConnected)
    {
        // This is the only state that changes after construction, since every other property is
        // init-only. Because the setter is internal, code outside this assembly can read the flag
        // but never change it.
        IsConnected = isConnected;
    }
}
