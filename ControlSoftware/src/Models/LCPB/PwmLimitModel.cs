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

    public static PwmLimitModel FromGALLANIXPwmLimit(PwmThreshold PwmLimit)
    {
        var PwmLimitModel = new PwmLimitModel();

        PwmLimitModel.Lower = PwmLimit.Lower;
        PwmLimitModel.Upper = PwmLimit.Upper;

        return PwmLimitModel;
    }

    public PwmThreshold ToGALLANIXPwmLimit(PwmLimitModel PwmLimitModel)
    {
        PwmThreshold PwmLimit = new PwmThreshold(PwmLimitModel.Lower, PwmLimitModel.Upper);
        return  PwmLimit;
    }
}
