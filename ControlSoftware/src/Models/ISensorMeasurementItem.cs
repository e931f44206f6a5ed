namespace ControlSoftware.Models;

/// <summary>
///     Represents an item with timestamp information and count
/// </summary>
public interface ISensorMeasurementItem
{
    /// <summary>
    ///     Timestamp when the value was set
    /// </summary>
    DateTime TimeStamp { get; }

    /// <summary>
    ///     Timespan relative to the logging start (starts always with TimeSpan.Zero)
    /// </summary>
    TimeSpan TS { get; }

    /// <summary>
    ///     Timespan differenz between two measurement items (starts always with 0)
    /// </summary>
    int TsDiff { get; }

    /// <summary>
    ///     Running number for logging (starts always with 0)
    /// </summary>
    int Count { get; }
}
