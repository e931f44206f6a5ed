// Stand-in for the DevExpress WPF suite (not DevExpress code): a gauge range value (a number).
namespace DevExpress.Xpf.Gauges
{
    public readonly struct RangeValue(double value)
    {
        public double Value { get; } = value;

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }
}
