namespace ControlSoftware.Models;

/// <summary>
/// Marker of the items a sensor delivers per poll
/// </summary>
public interface IMeasurementItem
{
}
