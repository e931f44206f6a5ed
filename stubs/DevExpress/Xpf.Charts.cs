// Stand-in for the DevExpress WPF suite (not DevExpress code): the chart object model without a renderer.
// ChartControl draws nothing. DiagramToPoint maps diagram values linearly from the axes' WholeRange onto the
// chart's area (the pane's bounds), so overlays that the views draw over the chart land where the values are.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Charts
{
    // AxisScaleChanged is raised whenever the diagram, its axes, their ranges or a series' DataSource change.
    [ContentProperty(nameof(Diagram))]
    public class ChartControl : Control
    {
        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register(nameof(Diagram), typeof(Diagram), typeof(ChartControl),
            new PropertyMetadata(null, (d, e) => ((Diagram)e.NewValue)?.SetChart((ChartControl)d)));

        public event RoutedEventHandler AxisScaleChanged;

        public Diagram Diagram { get => (Diagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DiagramProperty)
            {
                AxisScaleChanged?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public abstract class Diagram : Freezable
    {
        internal ChartControl Chart { get; private set; }

        internal void SetChart(ChartControl chart) => Chart = chart;
    }

    public class ControlCoordinates(Point point)
    {
        public Point Point { get; } = point;
    }

    public class Pane
    {
        private readonly Diagram diagram;

        internal Pane(Diagram diagram) => this.diagram = diagram;

        public Rect GetBounds()
        {
            var chart = diagram.Chart;
            return chart == null || chart.ActualWidth <= 0 || chart.ActualHeight <= 0 ? Rect.Empty : new Rect(0, 0, chart.ActualWidth, chart.ActualHeight);
        }
    }

    [ContentProperty(nameof(Series))]
    public class XYDiagram2D : Diagram
    {
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(nameof(AxisX), typeof(AxisX2D), typeof(XYDiagram2D));
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(nameof(AxisY), typeof(AxisY2D), typeof(XYDiagram2D));
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(FreezableCollection<Series>), typeof(XYDiagram2D));

        public XYDiagram2D()
        {
            AxisX = new AxisX2D();
            AxisY = new AxisY2D();
            Series = new FreezableCollection<Series>();
            DefaultPane = new Pane(this);
        }

        // Nothing zooms or scrolls the stand-in chart.
        public event EventHandler Scroll { add { } remove { } }
        public event EventHandler Zoom { add { } remove { } }

        public AxisX2D AxisX { get => (AxisX2D)GetValue(AxisXProperty); set => SetValue(AxisXProperty, value); }
        public AxisY2D AxisY { get => (AxisY2D)GetValue(AxisYProperty); set => SetValue(AxisYProperty, value); }
        public FreezableCollection<Series> Series { get => (FreezableCollection<Series>)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }
        public Pane DefaultPane { get; }

        public ControlCoordinates DiagramToPoint(double argument, double value)
        {
            var bounds = DefaultPane.GetBounds();
            return bounds.IsEmpty
                ? new ControlCoordinates(new Point())
                : new ControlCoordinates(new Point(bounds.Left + AxisX.Fraction(argument) * bounds.Width, bounds.Bottom - AxisY.Fraction(value) * bounds.Height));
        }

        protected override Freezable CreateInstanceCore() => new XYDiagram2D();
    }

    public class Range : Freezable
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(object), typeof(Range));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(object), typeof(Range));

        public object MinValue { get => GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
        public object MaxValue { get => GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }

        // Not computed from the data: an unset end is 0 (min) or 1 (max).
        public object ActualMinValue => MinValue ?? 0.0;
        public object ActualMaxValue => MaxValue ?? 1.0;

        protected override Freezable CreateInstanceCore() => new Range();
    }

    public abstract class Axis2D : Freezable
    {
        public static readonly DependencyProperty WholeRangeProperty = DependencyProperty.Register(nameof(WholeRange), typeof(Range), typeof(Axis2D));

        protected Axis2D() => WholeRange = new Range();

        public Range WholeRange { get => (Range)GetValue(WholeRangeProperty); set => SetValue(WholeRangeProperty, value); }

        internal double Fraction(double value)
        {
            double min = Convert.ToDouble(WholeRange?.ActualMinValue ?? 0.0), max = Convert.ToDouble(WholeRange?.ActualMaxValue ?? 1.0);
            return max == min ? 0.5 : (value - min) / (max - min);
        }
    }

    public class AxisX2D : Axis2D
    {
        protected override Freezable CreateInstanceCore() => new AxisX2D();
    }

    public class AxisY2D : Axis2D
    {
        protected override Freezable CreateInstanceCore() => new AxisY2D();
    }

    public class SeriesPoint(object argument, double value)
    {
        public object Argument { get; } = argument;
        public double Value { get; } = value;
        public object Tag { get; set; }
    }

    // Points are read from DataSource (ArgumentDataMember, ValueDataMember; Tag = the data item) on each access.
    public abstract class Series : Freezable
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(nameof(DataSource), typeof(object), typeof(Series));
        public static readonly DependencyProperty ValueDataMemberProperty = DependencyProperty.Register(nameof(ValueDataMember), typeof(string), typeof(Series));

        public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        /// <summary>
        /// A plain property here, so it cannot be bound or styled, unlike DevExpress, where
        /// ArgumentDataMember is a dependency property like ValueDataMember.
        /// </summary>
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get => (string)GetValue(ValueDataMemberProperty); set => SetValue(ValueDataMemberProperty, value); }

        public IReadOnlyList<SeriesPoint> Points => (DataSource as IEnumerable)?.Cast<object>().ToList()
            .Select(item => new SeriesPoint(Member(item, ArgumentDataMember), Convert.ToDouble(Member(item, ValueDataMember) ?? 0.0)) { Tag = item })
            .ToList() ?? new List<SeriesPoint>();

        private static object Member(object item, string name) => string.IsNullOrEmpty(name) ? null : item?.GetType().GetProperty(name)?.GetValue(item);
    }

    public class PointSeries2D : Series
    {
        protected override Freezable CreateInstanceCore() => new PointSeries2D();
    }

    public class RangeInfo(double min, double max)
    {
        public double Min { get; } = min;
        public double Max { get; } = max;
    }

    // Named by the callers' zoom limit; the stand-in chart does not zoom, so nothing sends it.
    public class XYDiagram2DBeforeZoomEventArgs(Axis2D axis, RangeInfo newRange) : EventArgs
    {
        public Axis2D Axis { get; } = axis;
        public RangeInfo NewRange { get; } = newRange;
        public bool Cancel { get; set; }
    }
}
