namespace gallanix.tools.devices.labjack;

/// <summary>
/// Interface for LabJack devices.
/// </summary>
public interface ILabJackInterface : IDisposable
{
    /// <summary>
    /// Gets the information about the current device.
    /// </summary>
    LabJackInterfaceInformation CurrentDeviceInfo { get; }

    /// <summary>
    /// Event raised when a device is connected.
    /// </summary>
    event EventHandler<LabJackInterfaceInformation> DeviceConnectedEvent;

    /// <summary>
    /// Event raised when a device connection is lost.
    /// </summary>
    event EventHandler<LabJackInterfaceInformation> DeviceConnectionLostEvent;

    /// <summary>
    /// Connects to a LabJack device.
    /// </summary>
    /// <param name="deviceName">The device name.</param>
    /// <param name="connectionType">The connection type.</param>
    /// <param name="serialNo">The serial number of the device.</param>
    void Connect(LabJackInterface.DeviceName deviceName, LabJackInterface.ConnectionType connectionType, string serialNo);

    /// <summary>
    /// Disconnects from the LabJack device.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Checks if the device is connected.
    /// </summary>
    /// <returns>True if the device is connected, false otherwise.</returns>
    bool IsConnected();
}
