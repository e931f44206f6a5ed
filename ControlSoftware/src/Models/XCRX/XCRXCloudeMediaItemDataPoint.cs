/*
 * One point of a cloud: a capacitive/resistance pair plus an IsActive flag, each raising change
 * notification when set.
 */
namespace ControlSoftware.Models.XCRX;
public class XCRXCloudeMediaItemDataPoint : DevExpress.Mvvm.ViewModelBase
{
    public double Capacitive { get => GetValue<double>(); set => SetValue(value); }
    public double Resistance { get => GetValue<double>(); set => SetValue(value); }
    public bool IsActive { get => GetValue<bool>(); set => SetValue(value); }

    public XCRXCloudeMediaItemDataPoint() { }
}
