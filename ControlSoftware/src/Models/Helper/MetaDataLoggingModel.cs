/*
 * Carries the text values CsvLogger writes as CSV header rows, each defaulting to an empty string
 * so no row prints null; SensorType is not among the rows it writes.
 */
namespace ControlSoftware.Models.Helper;

public class MetaDataLoggingModel
{
    public string DateTime { get; set; } = string.Empty;
    public string LogOperator { get; set; } = string.Empty;
    public string LogDescription { get; set; } = string.Empty;
    public string SensorName { get; set; } = string.Empty;
    public string SensorType { get; set; } = string.Empty;
    public string MeasurementMode { get; set; } = string.Empty;
    public string FirmwareVersion { get; set; } = string.Empty;
    public string ProtocolVersion { get; set; } = string.Empty;
    public string HardwareVersion { get; set; } = string.Empty;
    public string InterfaceVoltage { get; set; } = string.Empty;
    public string TransmissionType { get; set; } = string.Empty;

    /// <summary>
    /// The three validity flags start false and can be set only inside this assembly; CsvLogger
    /// writes a version row only when its flag is true.
    /// </summary>
    public bool HardwareVersionIsValid
    {
        get; internal set;
    }
    public bool ProtocolVersionIsValid
    {
        get; internal set;
    }
    public bool FirmwareVersionIsValid
    {
        get; internal set;
    }

    public MetaDataLoggingModel()
    {
    }
}
