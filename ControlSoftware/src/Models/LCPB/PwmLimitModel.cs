/*
 * Bindable pair of lower and upper PWM thresholds. It is converted to and from the library's
 * PwmThreshold, and setters go through BindableBase so bound views are notified of changes.
 */
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

public class PwmLimitModel : BindableBase
{
    [JsonProperty]
    public long Lower
    {
        get { return GetValue<long>(); }
        set { SetValue(value); }
    }
    [JsonProperty]
    public long Upper
    {
        get { return GetValue<long>(); }
        set { SetValue(value); }
    }

    public static PwmLimitModel FromGALLANIXPwmLimit(PwmThreshold pwmLimit)
    {
        var pwmLimitModel = new PwmLimitModel();

        pwmLimitModel.Lower = pwmLimit.Lower;
        pwmLimitModel.Upper = pwmLimit.Upper;

        return pwmLimitModel;
    }

    /// <summary>
    /// Converts the model passed as the argument, not the instance the method is called on. No
    /// check that Lower is at most Upper is made here.
    /// </summary>
    public PwmThreshold ToGALLANIXPwmLimit(PwmLimitModel pwmLimitModel)
    {
        PwmThreshold pwmLimit = new PwmThreshold(pwmLimitModel.Lower, pwmLimitModel.Upper);
        return pwmLimit;
    }
}
