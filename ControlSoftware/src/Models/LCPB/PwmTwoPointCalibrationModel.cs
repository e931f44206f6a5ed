/*
 * Holds a two-point calibration record: the sensor's identifying strings, its measurement mode, a
 * date and two sets of raw measurements, one at the lower and one at the upper point. The four
 * average properties are computed from those sets on every read through MeasurementValueModel
 * methods, and the ByMode methods pick the capaTEC2 or capaTEC4 average that matches
 * MeasurementMode.
 */
using ControlSoftware.Models.Helper;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

public record PwmTwoPointCalibrationModel
{
    /// <summary>
    /// Sets strings empty and creates both value sets, so LowerValues and UpperValues are non-null
    /// on a fresh instance.
    /// </summary>
    public PwmTwoPointCalibrationModel() 
    {
        SensorName = string.Empty;
        ProtocolVersion = string.Empty;
        FirmwareVersion = string.Empty;
        HardwareVersion = string.Empty;
        InterfaceVoltage = string.Empty;
        TransmissionType = string.Empty;
        LowerValues = new ();
        UpperValues = new ();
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
    [JsonRequired]
    public DateTime Date { get; set; }
    [JsonRequired]
    public MeasurementValueModel LowerValues { get; set; }
    [JsonRequired]
    public MeasurementValueModel UpperValues { get; set; }

    /// <summary>
    /// These averages are written to JSON with the record; having no setter, any value read back is
    /// not stored, and each access recomputes from the value sets.
    /// </summary>
    [JsonRequired]
    public long LowerAveragecapaTEC2 => LowerValues.AvgCompensatedcapaTEC2();
    [JsonRequired]
    public long UpperAveragecapaTEC2 => UpperValues.AvgCompensatedcapaTEC2();

    [JsonRequired]
    public long LowerAveragecapaTEC4 => LowerValues.AvgCompensatedcapaTEC4();
    [JsonRequired]
    public long UpperAveragecapaTEC4 => UpperValues.AvgCompensatedcapaTEC4();

    /// <summary>
    /// Any mode other than capaTEC2 or capaTEC4 yields 0 instead of throwing, so 0 may mean an
    /// unsupported mode.
    /// </summary>
    public long LowerAverageByMode()
    {
        return MeasurementMode switch
        {
            MeasurementMode.capaTEC2 => LowerAveragecapaTEC2,
            MeasurementMode.capaTEC4 => LowerAveragecapaTEC4,
            _ => 0,
        };
    }

    /// <summary>
    /// Mirrors LowerAverageByMode for the upper point, with the same 0 fallback.
    /// </summary>
    public long UpperAverageByMode()
    {
        return MeasurementMode switch
        {
            MeasurementMode.capaTEC2 => UpperAveragecapaTEC2,
            MeasurementMode.capaTEC4 => UpperAveragecapaTEC4,
            _ => 0,
        };
    }
}
