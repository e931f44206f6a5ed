/*
 * Holds a two-point calibration as two stored long values rather than measurement sets, along with
 * the sensor's identifying strings, measurement mode and date. Every property carries
 * JsonRequired, so Newtonsoft.Json rejects a file that lacks any of them. Being a record,
 * instances compare by value.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

public record TwoPointCalibrationModel
{
    public TwoPointCalibrationModel() 
    {
        SensorName = string.Empty;
        ProtocolVersion = string.Empty;
        FirmwareVersion = string.Empty;
        HardwareVersion = string.Empty;
        InterfaceVoltage = string.Empty;
        TransmissionType = string.Empty;
    }

    [JsonRequired]
    public SensorType SensorType { get; set; }
    [JsonRequired]
    public string SensorName { get; set; }
    [JsonRequired]
    public string ProtocolVersion { get; set; }
    [JsonRequired]
    public string FirmwareVersion { get; set; }
    [JsonRequired]
    public string HardwareVersion { get; set; }
    [JsonRequired]
    public MeasurementMode MeasurementMode { get; set; }
    [JsonRequired]
    public string InterfaceVoltage { get; set; }
    [JsonRequired]
    public string TransmissionType { get; set; }
    /// <summary>
    /// The constructor leaves Date unset, so a fresh instance holds default(DateTime) until
    /// assigned.
    /// </summary>
    [JsonRequired]
    public DateTime Date { get; set; }
    [JsonRequired]
    public long UpperValue { get; set; }
    [JsonRequired]
    public long LowerValue { get; set; }
}
