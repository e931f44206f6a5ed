/*
 * Supplies the built-in customer-calibration defaults for each LCPB sensor type. The abstract base
 * fixes a target of 8000 on both channels, gain 1, offset 0, a capaTEC4 temperature coefficient of
 * 0 and the display labels. Each subclass adds only its SensorType and the capaTEC2 temperature
 * coefficient: -0.1 for CapFill25, and 9.4 for both CapFill96 and Custom.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.LCPB;

public abstract class LCPB_CustomerCalibrationConstants : LCPB_CalibrationConstants
{
    public override CalibrationType CalibrationType => CalibrationType.Customer;

    /// <summary>
    /// OnePointCalibrationModel computes the customer offset as target minus the averaged
    /// compensated value, so a mean of 7650 gives an offset of 350.
    /// </summary>
    public override int TargetValueCT2 => 8000;
    public override int TargetValueCT4 => 8000;

    public override float Gain2 => 1;
    public override float Gain4 => 1;
    public override long Offset2 => 0;
    public override long Offset4 => 0;

    public override float Temp4 => 0;

    public override string TargetValueCT2Name => "Customer Target Value capaTEC2:";
    public override string TargetValueCT4Name => "Customer Target Value capaTEC4:";

    public override string Gain2Name => "Customer Gain capaTEC2:";
    public override string Gain4Name => "Customer Gain capaTEC4:";

    public override string Offset2Name => "Customer Offset capaTEC2:";
    public override string Offset4Name => "Customer Offset capaTEC4:";

    public override string Temp2Name => "TK capaTEC2:";
    public override string Temp4Name => "TK capaTEC4:";
}

public class LCPB025D_CustomerCalibrationConstants : LCPB_CustomerCalibrationConstants
{
    public override SensorType SensorType => SensorType.CapFill25;

    public override float Temp2 => -0.1f;
}

public class LCPB096D_CustomerCalibrationConstants : LCPB_CustomerCalibrationConstants
{
    public override SensorType SensorType => SensorType.CapFill96;

    public override float Temp2 => 9.4f;
}

public class LCPBCustom_CustomerCalibrationConstants : LCPB_CustomerCalibrationConstants
{
    public override SensorType SensorType => SensorType.Custom;

    public override float Temp2 => 9.4f;
}
