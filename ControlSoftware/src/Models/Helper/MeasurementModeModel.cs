using System;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// Model for measurement modes
/// </summary>
/// <remarks>
/// It is X-CRX specific
/// </remarks>
public class MeasurementModeModel
{
    /// <summary>
    /// Measurement mode of command from X-CRX sensor 
    /// </summary>
    public MeasurementMode MeasurementMode { get; private set; }

    /// <summary>
    /// Measurement modes an LCPB sensor offers
    /// </summary>
    public static MeasurementMode[] MeasurementModeCollection_LCRX => [MeasurementMode.capaTEC2, MeasurementMode.capaTEC4];

    /// <summary>
    /// Measurement modes an X-CRX sensor offers: the raw modes only in developer mode
    /// </summary>
    public static MeasurementMode[] MeasurementModeCollectionByAppMode() => AppMode.IsDevMode
        ? [MeasurementMode.MUTUAL_CALIBRATED, MeasurementMode.SELF_CALIBRATED, MeasurementMode.MUTUAL_RAW, MeasurementMode.SELF_RAW]
        : [MeasurementMode.MUTUAL_CALIBRATED, MeasurementMode.SELF_CALIBRATED];

    /// <summary>
    /// Name of the <see cref="MeasurementModeModel"/>
    /// </summary>
    public string Name()
    {
        // Each name equals the enum member name. Any mode outside these six, such as the start or
        // stop values the factory remark mentions, throws here rather than when the model is
        // created.
        return MeasurementMode switch
        {
            MeasurementMode.capaTEC2 => "capaTEC2",
            MeasurementMode.capaTEC4 => "capaTEC4",
            MeasurementMode.MUTUAL_RAW => "MUTUAL_RAW",
            MeasurementMode.SELF_RAW => "SELF_RAW",
            MeasurementMode.MUTUAL_CALIBRATED => "MUTUAL_CALIBRATED",
            MeasurementMode.SELF_CALIBRATED => "SELF_CALIBRATED",
            _ => throw new NotImplementedException()
        };
    }

    /// <summary>
    /// Initializes a new instance of <see cref="MeasurementModeModel"/> class.
    /// </summary>
    /// <param name="measurementMode"></param>
    public MeasurementModeModel(MeasurementMode measurementMode)
    {
        MeasurementMode = measurementMode;
    }

    /// <summary>
    /// Create a model from <see cref="MeasurementMode"/> 
    /// </summary>
    /// <param name="measurementMode"></param>
    /// <returns></returns>
    /// <remarks>
    /// Start and Stop measurement are not supported
    /// </remarks>
    public static MeasurementModeModel FromGALLANIXMeasurementMode(MeasurementMode measurementMode)
    {
        // Accepts any value without checking it, so an unsupported mode only fails later, when
        // Name() is called.
        return new MeasurementModeModel(measurementMode);
    }
}
