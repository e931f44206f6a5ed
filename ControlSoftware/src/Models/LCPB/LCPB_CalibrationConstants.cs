/*
 * Base for the calibration constant sets looked up in LCPBConstants. Each subclass supplies gain,
 * offset, temperature and target values for capaTEC2 and capaTEC4, each with a display name, plus
 * the sensor and calibration type it belongs to.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.LCPB;

public abstract class LCPB_CalibrationConstants
{
    /// <summary>
    /// Not abstract or virtual, so every subclass shares 150 and 50.
    /// </summary>
    public int Delay { get; } = 150;
    public int Repetitions { get; } = 50;

    public abstract float Gain2 { get; }
    public abstract string Gain2Name { get; }
    public abstract long Offset2 { get; }
    public abstract string Offset2Name { get; }

    public abstract float Gain4 { get; }
    public abstract string Gain4Name { get; }
    public abstract long Offset4 { get; }
    public abstract string Offset4Name { get; }

    public abstract float Temp2 { get; }
    public abstract string Temp2Name { get; }
    public abstract float Temp4 { get; }
    public abstract string Temp4Name { get; }

    public abstract int TargetValueCT2 { get; }
    public abstract string TargetValueCT2Name { get; }
    public abstract int TargetValueCT4 { get; }
    public abstract string TargetValueCT4Name { get; }

    public abstract SensorType SensorType { get; }

    public abstract CalibrationType CalibrationType { get; }
}
