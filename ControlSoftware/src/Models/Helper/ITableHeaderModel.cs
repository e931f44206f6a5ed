namespace ControlSoftware.Models.Helper;

/// <summary>
/// Marker of the column headers a measurement logger writes
/// </summary>
public interface ITableHeaderModel
{
}
