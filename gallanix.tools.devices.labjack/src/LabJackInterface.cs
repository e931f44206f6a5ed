using LabJack;

namespace gallanix.tools.devices.labjack;

/// <summary>
/// LabJackInterface
/// </summary>
public class LabJackInterface : ILabJackInterface, IDisposable
{
    private bool disposed = false;

    private const string DIO_INHIBIT = "DIO_INHIBIT";         // A value of 0 makes sure the pin can be set as analog
    private const string DIO_ANALOG_ENABLE = "DIO_ANALOG_ENABLE";
    private const string DIO_DIRECTION = "DIO_DIRECTION";
    private const string DIO_STATE = "DIO_STATE";

    /// <summary>
    /// Enum representing the device name.
    /// </summary>
    public enum DeviceName
    {
        T4 = LJM.CONSTANTS.dtT4
    };

    /// <summary>
    /// Enum representing the connection type.
    /// </summary>
    public enum ConnectionType
    {
        USB = LJM.CONSTANTS.ctUSB,
    };

    /// <summary>
    /// Enum representing the DIO direction.
    /// </summary>
    public enum DIRECTION
    {
        Input,
        Output,
        Analog,
    };

    /// <summary>
    /// Event raised when a device is connected.
    /// </summary>
    public event EventHandler<LabJackInterfaceInformation>? DeviceConnectedEvent;

    /// <summary>
    /// Event raised when a device connection is lost.
    /// </summary>
    public event EventHandler<LabJackInterfaceInformation>? DeviceConnectionLostEvent;

    /// <summary>
    /// Raises the <see cref="DeviceConnectedEvent"/> event.
    /// </summary>
    /// <param name="e">Information about the connected device.</param>
    protected virtual void OnDeviceConnected(LabJackInterfaceInformation e)
    {
        DeviceConnectedEvent?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the <see cref="DeviceConnectionLostEvent"/> event.
    /// </summary>
    /// <param name="e">Information about the device that lost connection.</param>
    protected virtual void OnDeviceConnectionLost(LabJackInterfaceInformation e)
    {
        DeviceConnectionLostEvent?.Invoke(this, e);
    }

    /// <summary>
    /// Gets the current device information.
    /// </summary>
    public LabJackInterfaceInformation CurrentDeviceInfo { get; private set; } = new LabJackInterfaceInformation();

    /// <summary>
    /// Initializes a new instance of the <see cref="LabJackInterface"/> class.
    /// </summary>
    public LabJackInterface()
    {
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="LabJackInterface"/> class.
    /// </summary>
    ~LabJackInterface()
    {
        Dispose(false);
    }

    private static DeviceName GetDeviceName(int deviceName)
    {
        if (!Enum.IsDefined(typeof(DeviceName), deviceName))
        {
            throw new LabJackInterfaceException("Invalid device name: " + deviceName);
        }
        return (DeviceName)deviceName;
    }

    private static ConnectionType GetConnectionType(int connectionType)
    {
        if (!Enum.IsDefined(typeof(ConnectionType), connectionType))
        {
            throw new LabJackInterfaceException("Invalid connection type: " + connectionType);
        }
        return (ConnectionType)connectionType;
    }

    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            try
            {
                Disconnect();
            }
            catch (LabJackInterfaceException)
            {
            }
            disposed = true;
        }
    }

    /// <summary>
    /// Splits a binary string into groups of eight characters separated by spaces.
    /// </summary>
    /// <param name="binaryString">The binary string.</param>
    /// <returns>The grouped binary string.</returns>
    private static string FormatBinaryString(string binaryString)
    {
        return string.Join(" ", Enumerable.Range(0, binaryString.Length / 8).Select(i => binaryString.Substring(i * 8, 8)));
    }

    /// <summary>
    /// Disposes the resources used by the <see cref="LabJackInterface"/> class.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Converts a device name to its string representation.
    /// </summary>
    /// <param name="deviceName">The device name.</param>
    /// <returns>The string representation of the device name.</returns>
    public static string DeviceNameToString(int deviceName)
    {
        return GetDeviceName(deviceName).ToString();
    }

    /// <summary>
    /// Converts a connection type to its string representation.
    /// </summary>
    /// <param name="connectionType">The connection type.</param>
    /// <returns>The string representation of the connection type.</returns>
    public static string ConnectionTypeToString(int connectionType)
    {
        return GetConnectionType(connectionType).ToString();
    }

    /// <summary>
    /// Lists all connected LabJack devices.
    /// </summary>
    /// <returns>A list of connected LabJack devices.</returns>
    public static List<LabJackInterfaceInformation> ListAll()
    {
        int numDevices = 0;
        int[] dAllDeviceTypes = new int[128];
        int[] dAllConnectionTypes = new int[128];
        int[] dAllSerialNumbers = new int[128];
        int[] dAllIpAddresses = new int[128];
        List<LabJackInterfaceInformation> labjackInterfaces = new();

        try
        {
            LJM.ListAllS(DeviceNameToString(LJM.CONSTANTS.dtT4), ConnectionTypeToString(LJM.CONSTANTS.ctUSB), ref numDevices, dAllDeviceTypes, dAllConnectionTypes, dAllSerialNumbers, dAllIpAddresses);
            for (int i = 0; i < numDevices; i++)
            {
                string ipAddress = "";
                LJM.NumberToIP(dAllIpAddresses[i], ref ipAddress);
                labjackInterfaces.Add(new LabJackInterfaceInformation
                {
                    DeviceType = GetDeviceName(dAllDeviceTypes[i]),
                    ConnectionType = GetConnectionType(dAllConnectionTypes[i]),
                    SerialNumber = dAllSerialNumbers[i],
                    IPAddress = ipAddress
                });
            }
        }
        catch (LJM.LJMException ex)
        {
            throw new LabJackInterfaceException(ex.ToString());
        }

        return labjackInterfaces;
    }

    /// <summary>
    /// Connect to a LabJack device.
    /// </summary>
    /// <param name="deviceName">The device name</param>
    /// <param name="connectionType">The connection type</param>
    /// <param name="serialNo">The serial number of the device</param>
    public void Connect(DeviceName deviceName, ConnectionType connectionType, string serialNo)
    {
        try
        {
            int deviceHandle = 0;
            LJM.LJMERROR result = LJM.OpenS(deviceName.ToString(), connectionType.ToString(), serialNo, ref deviceHandle); // Send the connection request to the LabJack device driver
            if (result != LJM.LJMERROR.NOERROR)
            {
                throw new LabJackInterfaceException($"Failed to open the connection with the device name \"{deviceName}\" and connection type \"{connectionType}\". Error: {result}.");
            }

            // Get the handle information
            int deviceType = 0;
            int connectionTypeLocal = 0;
            int serialNumber = 0;
            int ipAddress = 0;
            int port = 0;
            int maxBytesPerMB = 0;
            result = LJM.GetHandleInfo(deviceHandle, ref deviceType, ref connectionTypeLocal, ref serialNumber, ref ipAddress, ref port, ref maxBytesPerMB);
            if (result != LJM.LJMERROR.NOERROR)
            {
                throw new LabJackInterfaceException($"Failed to get the handle information. Error: {result}.");
            }
            string ipAddressString = "";
            LJM.NumberToIP(ipAddress, ref ipAddressString);

            CurrentDeviceInfo = new LabJackInterfaceInformation
            {
                DeviceType = GetDeviceName(deviceType),
                ConnectionType = GetConnectionType(connectionTypeLocal),
                SerialNumber = serialNumber,
                IPAddress = ipAddressString,
                DeviceHandle = deviceHandle
            };
            CurrentDeviceInfo.SetConnected(true);

            OnDeviceConnected(CurrentDeviceInfo);
        }
        catch (LabJackInterfaceException)
        {
            throw;
        }
        catch (LJM.LJMException ex)
        {
            throw new LabJackInterfaceException(ex.ToString());
        }

    }

    /// <summary>
    /// Disconnect a LabJack device.
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if (CurrentDeviceInfo.IsConnected)
            {
                LJM.Close(CurrentDeviceInfo.DeviceHandle);
                CurrentDeviceInfo.SetConnected(false);
            }
        }
        catch (LJM.LJMException ex)
        {
            CurrentDeviceInfo.SetConnected(false);
            throw new LabJackInterfaceException(ex.ToString());
        }
    }

    /// <summary>
    /// Determines whether the device is connected.
    /// </summary>
    /// <returns>True if the device is connected; otherwise, false.</returns>
    public bool IsConnected() => CurrentDeviceInfo != null && CurrentDeviceInfo.IsConnected;

    /// <summary>
    /// Configures the digital input/output (DIO) port by defining the DIO name, DIO bit number, and direction.
    /// </summary>
    /// <param name="dioName">The name of the DIO.</param>
    /// <param name="dioBitNo">The bit number of the DIO.</param>
    /// <param name="direction">The direction of the DIO.</param>
    /// <exception cref="LabJackInterfaceException">Thrown when the device is not connected.</exception>
    internal void ConfigureDio(string dioName, int dioBitNo, DIRECTION direction)
    {
        try
        {
            if (!CurrentDeviceInfo.IsConnected)
            {
                throw new LabJackInterfaceException("The device is not connected.");
            }
            int inhibitValue = ~(1 << dioBitNo);
            int analogEnableValue = (direction == DIRECTION.Analog ? 1 : 0) << dioBitNo;
            int directionValue = 0;
            int stateValue = 0;
            if (direction == DIRECTION.Output)
            {
                directionValue = 1 << dioBitNo;
                stateValue = 0 << dioBitNo;
            }

            int numFrames = direction == DIRECTION.Analog ? 2 : direction == DIRECTION.Input ? 3 : 4; // writing DIO_STATE turns the line into an output
            string[] aNames = direction == DIRECTION.Analog ? [DIO_INHIBIT, DIO_ANALOG_ENABLE] : [DIO_INHIBIT, DIO_ANALOG_ENABLE, DIO_DIRECTION, DIO_STATE];
            double[] aValues = direction == DIRECTION.Analog ? [inhibitValue, analogEnableValue] : [inhibitValue, analogEnableValue, directionValue, stateValue];

            int errorAddress = 0;

            // print out all name-values
            Console.WriteLine($"eWriteNames values for {dioName}:\n  (direction: {direction})");
            for (int i = 0; i < numFrames; i++)
            {
                string binaryString = FormatBinaryString(Convert.ToString((int)aValues[i], 2).PadLeft(32, '0'));
                Console.WriteLine($"  {aNames[i],-15}:\tDEC: {aValues[i],-10}\tHEX: {((int)aValues[i]).ToString("X"),-10}\tBIN: {binaryString}");
            }
            Console.WriteLine();

            LJM.eWriteNames(CurrentDeviceInfo.DeviceHandle, numFrames, aNames, aValues, ref errorAddress);
        }
        catch (LJM.LJMException ex)
        {
            if (ex.LJMError == LJM.LJMERROR.NO_CONNECTION_WITH_DEVICE || ex.LJMError == LJM.LJMERROR.PIPE_ERROR)
            {
                CurrentDeviceInfo.SetConnected(false);
                OnDeviceConnectionLost(CurrentDeviceInfo);
            }
            throw new LabJackInterfaceException(ex.ToString());
        }
    }

    /// <summary>
    /// Sets the digital output of the LabJackT4 device.
    /// </summary>
    /// <param name="dioName">The name of the digital output/input.</param>
    /// <param name="dioBitNo">The bit number of the digital output/input.</param>
    /// <param name="state">The state to set the digital output/input to.</param>
    /// <exception cref="LabJackInterfaceException">Thrown when the device is not connected.</exception>
    internal void SetDigitalOutput(string dioName, int dioBitNo, bool state)
    {
        try
        {
            if (CurrentDeviceInfo == null || !CurrentDeviceInfo.IsConnected)
            {
                throw new LabJackInterfaceException("The device is not connected.");
            }

            int errorAddress = 0;

            string[] names = [dioName];
            double[] values = [Convert.ToInt64(state)];

            LJM.eWriteNames(CurrentDeviceInfo.DeviceHandle, 1, names, values, ref errorAddress);
        }
        catch (LJM.LJMException ex)
        {
            if (ex.LJMError == LJM.LJMERROR.NO_CONNECTION_WITH_DEVICE || ex.LJMError == LJM.LJMERROR.PIPE_ERROR)
            {
                CurrentDeviceInfo.SetConnected(false);
                OnDeviceConnectionLost(CurrentDeviceInfo);
            }
            throw new LabJackInterfaceException(ex.ToString());
        }
    }

    /// <summary>
    /// Gets the digital input value of the LabJackT4 device for the specified DIO name.
    /// </summary>
    /// <param name="dioName">The name of the digital input/output (DIO) pin.</param>
    /// <returns>The digital input value.</returns>
    /// <exception cref="LabJackInterfaceException">Thrown when the device is not connected.</exception>
    internal bool GetDigitalInput(string dioName)
    {
        try
        {
            if (CurrentDeviceInfo == null || !CurrentDeviceInfo.IsConnected)
            {
                throw new LabJackInterfaceException("The device is not connected.");
            }
            string[] names = [dioName];
            double[] values = new double[1];
            int errorAddress = 0;
            LJM.eReadNames(CurrentDeviceInfo.DeviceHandle, 1, names, values, ref errorAddress);
            return Convert.ToBoolean(values[0]);
        }
        catch (LJM.LJMException ex)
        {
            if (ex.LJMError == LJM.LJMERROR.NO_CONNECTION_WITH_DEVICE || ex.LJMError == LJM.LJMERROR.PIPE_ERROR)
            {
                CurrentDeviceInfo.SetConnected(false);
                OnDeviceConnectionLost(CurrentDeviceInfo);
            }
            throw new LabJackInterfaceException(ex.ToString());
        }
    }

    /// <summary>
    /// Gets the analog input value of the LabJackT4 device for the specified DIO name.
    /// </summary>
    /// <param name="dioName">The name of the digital input/output (DIO) pin.</param>
    /// <returns>The analog input value.</returns>
    /// <exception cref="LabJackInterfaceException">Thrown when the device is not connected.</exception>
    internal double GetAnalogInput(string dioName)
    {
        try
        {
            if (CurrentDeviceInfo == null || !CurrentDeviceInfo.IsConnected)
            {
                throw new LabJackInterfaceException("The device is not connected.");
            }
            string[] names = [dioName];
            double[] values = new double[1];
            int errorAddress = 0;
            LJM.eReadNames(CurrentDeviceInfo.DeviceHandle, 1, names, values, ref errorAddress);
            return values[0];
        }
        catch (LJM.LJMException ex)
        {
            if (ex.LJMError == LJM.LJMERROR.NO_CONNECTION_WITH_DEVICE || ex.LJMError == LJM.LJMERROR.PIPE_ERROR)
            {
                CurrentDeviceInfo.SetConnected(false);
                OnDeviceConnectionLost(CurrentDeviceInfo);
            }
            throw new LabJackInterfaceException(ex.ToString());
        }
    }
}
