namespace gallanix.tools.devices.labjack;

/// <summary>
/// Represents an exception that is thrown when there is an error in the LabJackInterface.
/// </summary>
public class LabJackInterfaceException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LabJackInterfaceException"/> class with the specified error message.
    /// </summary>
    /// <param name="message">The error message.</param>
    public LabJackInterfaceException(string message) : base(message)
    {
    }
}
