/*
 * Supplies the built-in factory-calibration defaults for each LCPB sensor type. The abstract base
 * fixes a target of 8000 on both channels, gain 1, offset 0, a capaTEC4 temperature coefficient of
 * 0 and the display labels. Each subclass adds only its SensorType and the capaTEC2 temperature
 * coefficient: -0.1 for CapFill25, and 9.4 for both CapFill96 and Custom.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.LCPB;

public abstract class LCPB_FactoryCalibrationConstants : LCPB_CalibrationConstants
{
    public override CalibrationType CalibrationType => CalibrationType.Factory;

    /// <summary>
    /// OnePointCalibrationModel computes the factory offset as target minus the averaged raw value,
    /// so a raw mean of 8300 gives an offset of -300.
    /// </summary>
    public override int TargetValueCT2 => 8000;
    public override int TargetValueCT4 => 8000;

    public override float Gain2 => 1;
    public override long Offset2 => 0;
    public override float Gain4 => 1;
    public override long Offset4 => 0;

    public override float Temp4 => 0;

    public override string TargetValueCT2Name => "Factory Target Value capaTEC2:";
    public override string TargetValueCT4Name => "Factory Target Value capaTEC4:";

    public override string Offset2Name => "Factory Offset capaTEC2:";
    public override string Offset4Name => "Factory Offset capaTEC4:";

    public override string Gain2Name => "Factory Gain capaTEC2:";
    public override string Gain4Name => "Factory Gain capaTEC4:";

    public override string Temp2Name => "TK capaTEC2:";
    public override string Temp4Name => "TK capaTEC4:";
}

public class LCPB025D_FactoryCalibrationConstants : LCPB_FactoryCalibrationConstants
{
    public override SensorType SensorType => SensorType.CapFill25;

    public override float Temp2 => -0.1f;
}

public class LCPB096D_FactoryCalibrationConstants : LCPB_FactoryCalibrationConstants
{
    public override SensorType SensorType => SensorType.CapFill96;

    public override float Temp2 => 9.4f;
}

public class LCPBCustom_FactoryCalibrationConstants : LCPB_FactoryCalibrationConstants
{
    public override SensorType SensorType => SensorType.Custom;

    public override float Temp2 => 9.4f;
}
