/*
 * Value passed to IConnect.ClearMeasurementItems, choosing between logging and charting.
 */
namespace ControlSoftware.Models;

public enum SensorMeasurementItemServiceMode
{
    Logging,
    Charting
}
