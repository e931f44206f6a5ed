namespace gallanix.tools.devices.labjack;

/// <summary>
/// LabJackT4 class represents a LabJack device.
/// </summary>
public class LabJackT4 : LabJackInterface
{
    /// <summary>
    /// Represents the available DIOs (Digital Input/Outputs) for the LabJack T4 device.
    /// </summary>
    public enum DIO
    {
        _None = 0,
        FIO4 = 4, FIO5, FIO6, FIO7,
        EIO0, EIO1, EIO2, EIO3, EIO4, EIO5, EIO6, EIO7,
        CIO0, CIO1, CIO2, CIO3
    };

    /// <summary>
    /// Gets the device name.
    /// </summary>
    public DeviceName DEVICE_NAME { get { return DeviceName.T4; } }

    /// <summary>
    /// Gets the T4 device configuration.
    /// </summary>
    public Dictionary<DIO, LabJackDioConfigModel> T4_DIO_Config { get; } = new()
    {
        { DIO.FIO4, new LabJackDioConfigModel(DIO.FIO4.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 4, "AIN4") },
        { DIO.FIO5, new LabJackDioConfigModel(DIO.FIO5.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 5, "AIN5") },
        { DIO.FIO6, new LabJackDioConfigModel(DIO.FIO6.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 6, "AIN6") },
        { DIO.FIO7, new LabJackDioConfigModel(DIO.FIO7.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 7, "AIN7") },
        { DIO.EIO0, new LabJackDioConfigModel(DIO.EIO0.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 8, "AIN8") },
        { DIO.EIO1, new LabJackDioConfigModel(DIO.EIO1.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 9, "AIN9") },
        { DIO.EIO2, new LabJackDioConfigModel(DIO.EIO2.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 10, "AIN10") },
        { DIO.EIO3, new LabJackDioConfigModel(DIO.EIO3.ToString(), [DIRECTION.Analog, DIRECTION.Input, DIRECTION.Output], 11, "AIN11") },
        { DIO.EIO4, new LabJackDioConfigModel(DIO.EIO4.ToString(), [DIRECTION.Input, DIRECTION.Output], 12, string.Empty) },
        { DIO.EIO5, new LabJackDioConfigModel(DIO.EIO5.ToString(), [DIRECTION.Input, DIRECTION.Output], 13, string.Empty) },
        { DIO.EIO6, new LabJackDioConfigModel(DIO.EIO6.ToString(), [DIRECTION.Input, DIRECTION.Output], 14, string.Empty) },
        { DIO.EIO7, new LabJackDioConfigModel(DIO.EIO7.ToString(), [DIRECTION.Input, DIRECTION.Output], 15, string.Empty) },
        { DIO.CIO0, new LabJackDioConfigModel(DIO.CIO0.ToString(), [DIRECTION.Input, DIRECTION.Output], 16, string.Empty) },
        { DIO.CIO1, new LabJackDioConfigModel(DIO.CIO1.ToString(), [DIRECTION.Input, DIRECTION.Output], 17, string.Empty) },
        { DIO.CIO2, new LabJackDioConfigModel(DIO.CIO2.ToString(), [DIRECTION.Input, DIRECTION.Output], 18, string.Empty) },
        { DIO.CIO3, new LabJackDioConfigModel(DIO.CIO3.ToString(), [DIRECTION.Input, DIRECTION.Output], 19, string.Empty) },
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="LabJackT4"/> class.
    /// </summary>
    public LabJackT4() : base()
    {
    }

    /// <summary>
    /// Configures the DIO (Digital Input/Output) direction for the specified DIO name.
    /// </summary>
    /// <param name="dio">The DIO to configure.</param>
    /// <param name="direction">The direction to set.</param>
    /// <exception cref="LabJackInterfaceException">Thrown when the specified DIO is not found in the T4_DIO_Config dictionary.</exception>
    public void ConfigureDio(DIO dio, DIRECTION direction)
    {
        if (!T4_DIO_Config.ContainsKey(dio))
        {
            throw new LabJackInterfaceException($"DIO {dio} not found in T4_DIO_Config.");
        }
        if (!T4_DIO_Config[dio].AllowedDirections.Contains(direction))
        {
            throw new LabJackInterfaceException($"Direction {direction} not allowed for DIO {dio}.");
        }
        LabJackDioConfigModel dioConfig = T4_DIO_Config[dio];
        ConfigureDio(dioConfig.Name, dioConfig.BitNo, direction);
    }

    /// <summary>
    /// Sets the digital output of the LabJackT4 device for the specified DIO name.
    /// </summary>
    /// <param name="dio">The DIO (Digital Input/Output) name.</param>
    /// <param name="state">The digital output</param>
    /// <exception cref="LabJackInterfaceException">Thrown when the output direction is not allowed for the specified DIO.</exception>
    public void SetDigitalOutput(DIO dio, bool state)
    {
        if (!T4_DIO_Config[dio].AllowedDirections.Contains(DIRECTION.Output))
        {
            throw new LabJackInterfaceException($"Direction {DIRECTION.Output} not allowed for DIO {dio}.");
        }
        LabJackDioConfigModel dioConfig = T4_DIO_Config[dio];
        SetDigitalOutput(dioConfig.Name, dioConfig.BitNo, state);
    }

    /// <summary>
    /// Gets the digital input of the LabJackT4 device for the specified DIO name.
    /// </summary>
    /// <param name="dio">The DIO (Digital Input/Output) name.</param>
    /// <returns>The digital input value.</returns>
    /// <exception cref="LabJackInterfaceException">Thrown when the input direction is not allowed for the specified DIO.</exception>
    public bool GetDigitalInput(DIO dio)
    {
        if (!T4_DIO_Config[dio].AllowedDirections.Contains(DIRECTION.Input))
        {
            throw new LabJackInterfaceException($"Direction {DIRECTION.Input} not allowed for DIO {dio}.");
        }
        return GetDigitalInput(T4_DIO_Config[dio].Name);
    }

    /// <summary>
    /// Gets the analog input value of the LabJackT4 device for the specified DIO name.
    /// </summary>
    /// <param name="dio">The DIO (Digital Input/Output) name.</param>
    /// <returns>The analog input value.</returns>
    /// <exception cref="LabJackInterfaceException">Thrown when the analog direction is not allowed for the specified DIO.</exception>
    public double GetAnalogInput(DIO dio)
    {
        if (!T4_DIO_Config[dio].AllowedDirections.Contains(DIRECTION.Analog))
        {
            throw new LabJackInterfaceException($"Direction {DIRECTION.Analog} not allowed for DIO {dio}.");
        }
        return GetAnalogInput(T4_DIO_Config[dio].AnalogName);
    }
}
