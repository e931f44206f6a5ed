/*
 * Holds a named, colored cloud of capacitive/resistance points and fits an ellipse around the
 * active ones. The GetValue/SetValue properties notify bindings. The ellipse and cached statistics
 * are plain properties that change only when Precalculate or CalculateConfidenceEllipse runs.
 * Precalculate caches the means, eigenvalues, angle and MaxScale, then calls
 * CalculateConfidenceEllipse for the drawn shape, and sets IsValid last.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace ControlSoftware.Models.XCRX;

public class XCRXCloudeMediaItem : DevExpress.Mvvm.ViewModelBase
{
    public int Id { get => GetValue<int>(); set => SetValue(value); }
    public string Name { get => GetValue<string>(); set => SetValue(value); }

    /// <summary>
    /// Copies the color into a new brush and freezes it, which makes the brush read-only and usable
    /// from other threads.
    /// </summary>
    private SolidColorBrush ColorToBrush(Color color)
    {
        var brush = new SolidColorBrush(Color.FromArgb(
            color.A,
            color.R,
            color.G,
            color.B));
        brush.Freeze();
        return brush;
    }

    public Color ColorCode
    {
        get { return GetValue<Color>(); }
        set
        {
            // Assigning ColorCodeBrush raises its change notification, but its getter ignores the
            // stored brush and rebuilds one from ColorCode on each read.
            SetValue(value);
            ColorCodeBrush = ColorToBrush(value);
        }
    }
    public ObservableCollection<XCRXCloudeMediaItemDataPoint> Points { get => GetValue<ObservableCollection<XCRXCloudeMediaItemDataPoint>>(); set => SetValue(value); }
    public bool IsActive { get; set; } = true;
    public SolidColorBrush ColorCodeBrush
    {
        get { return ColorToBrush(ColorCode); }
        set { SetValue(value); }
    }
    public double ConfidenceLevel { get; set; } = 0.95;
    public double GroessenFaktorX { get; set; } = 0.95;
    public double GroessenFaktorY { get; set; } = 0.95;


    public XCRXCloudeMediaItem()
    {
        Points = new ObservableCollection<XCRXCloudeMediaItemDataPoint>();
        Name = string.Empty;
        ColorCode = Colors.Green;
    }

    public double EllipseWidth
    {
        get;
        private set;
    }
    public double EllipseHeight
    {
        get;
        private set;
    }
    public double EllipseAngle
    {
        get;
        private set;
    }
    public Point EllipseCenter { get; private set; }

    public double CachedAvgX { get; private set; }
    public double CachedAvgY { get; private set; }
    public double L1 { get; private set; }
    public double L2 { get; private set; }
    public double MaxScale { get; private set; }
    public double AngleRad { get; private set; }
    public bool IsValid { get; private set; }
    public bool IsSinglePoint { get; private set; }

    public bool IsMatchedExtended { get => GetValue<bool>(); set => SetValue(value); }
    public DateTime FirstMatch { get; set; }
    public DateTime MatchEnd { get; set; }
    public bool MatchingInProgress { get; set; }

    /// <summary>
    /// Uses population statistics over the active points only, since Average divides by their
    /// count. For a null or empty set it zeroes the four outputs and leaves IsValid untouched.
    /// </summary>
    public void CalculateConfidenceEllipse(double? confidence = null)
    {
        var points = Points?.Where(p => p.IsActive).ToList();
        if (points == null || points.Count == 0)
        {
            EllipseWidth = 0;
            EllipseHeight = 0;
            EllipseAngle = 0;
            EllipseCenter = new Point(0, 0);
            return;
        }
        // These are chi-square values for two degrees of freedom at 99% and 95%. Any confidence
        // below 0.99, such as 0.9, gets the 95% value, and null falls back to ConfidenceLevel.
        double chi2 = (confidence ?? ConfidenceLevel) >= 0.99 ? 9.21 : 5.991;

        double meanX = points.Average(p => p.Capacitive);
        double meanY = points.Average(p => p.Resistance);

        double varX = points.Average(p => (p.Capacitive - meanX) * (p.Capacitive - meanX));
        double varY = points.Average(p => (p.Resistance - meanY) * (p.Resistance - meanY));
        double covXY = points.Average(p => (p.Capacitive - meanX) * (p.Resistance - meanY));

        // Closed-form eigenvalues of the 2×2 covariance matrix. Points (0,0) and (2,0) give varX
        // 1, varY 0 and covXY 0, so diff is 1 and the eigenvalues are 1 and 0. That yields width
        // 2·√5.991 ≈ 4.9, height 0 and angle 0.
        double diff = Math.Sqrt((varX - varY) * (varX - varY) + 4 * covXY * covXY);
        double largeEigenVal = (varX + varY + diff) / 2.0;
        double smallEigenVal = (varX + varY - diff) / 2.0;

        EllipseWidth = 2 * Math.Sqrt(chi2 * largeEigenVal);
        // Max stops a slightly negative eigenvalue caused by rounding from turning the height into
        // NaN.
        EllipseHeight = 2 * Math.Sqrt(chi2 * Math.Max(0, smallEigenVal));

        // angle in degrees:  
        EllipseAngle = (0.5 * Math.Atan2(2 * covXY, (varX - varY))) * (180.0 / Math.PI);

        EllipseCenter = new Point(meanX, meanY);

    }
    public void Precalculate()
    {
        var points = Points?.Where(p => p.IsActive).ToList();
        if (points == null || points.Count == 0)
        {
            IsValid = false;
            return;
        }

        CachedAvgX = points.Average(p => p.Capacitive);
        CachedAvgY = points.Average(p => p.Resistance);

        // Several identical points also count as a single point. This branch draws a fixed 1×1
        // circle and leaves L1, L2, AngleRad and MaxScale at their previous values.
        IsSinglePoint = points.All(p =>
            Math.Abs(p.Capacitive - CachedAvgX) < 1e-6 &&
            Math.Abs(p.Resistance - CachedAvgY) < 1e-6);

        if (IsSinglePoint)
        {
            IsValid = true;
            EllipseCenter = new Point(CachedAvgX, CachedAvgY);
            EllipseWidth = 1; // minimal visual circle
            EllipseHeight = 1;
            EllipseAngle = 0;
            return;
        }

        double covXX = points.Average(p => Math.Pow(p.Capacitive - CachedAvgX, 2));
        double covYY = points.Average(p => Math.Pow(p.Resistance - CachedAvgY, 2));
        double covXY = points.Average(p => (p.Capacitive - CachedAvgX) * (p.Resistance - CachedAvgY));

        double det = covXX * covYY - covXY * covXY;
        double trace = covXX + covYY;

        // trace²/4 − det equals ((covXX−covYY)/2)² + covXY², so it is never negative
        // mathematically; the clamp only absorbs rounding before Sqrt.
        var clampedDet = Math.Max(0, Math.Pow(trace, 2) / 4 - det);
        double sqrtTerm = Math.Sqrt(clampedDet);
        L1 = trace / 2 + sqrtTerm;
        L2 = trace / 2 - sqrtTerm;

        AngleRad = 0.5 * Math.Atan2(2 * covXY, covXX - covYY);

        MaxScale = 0;
        // Each offset is rotated into the ellipse axes and measured in units of the eigenvalues,
        // which are floored at 1e-9 so collinear points cannot divide by zero. MaxScale keeps the
        // largest value. With (0,0) and (2,0), L1 is 1, each point gets rotX ±1 and rotY 0, and
        // MaxScale becomes 1.
        foreach (var p in points)
        {
            double deltaX = p.Capacitive - CachedAvgX;
            double deltaY = p.Resistance - CachedAvgY;

            double rotX = deltaX * Math.Cos(AngleRad) + deltaY * Math.Sin(AngleRad);
            double rotY = -deltaX * Math.Sin(AngleRad) + deltaY * Math.Cos(AngleRad);

            double scale = (rotX * rotX) / (L1 > 1e-9 ? L1 : 1e-9) + (rotY * rotY) / (L2 > 1e-9 ? L2 : 1e-9);
            MaxScale = Math.Max(MaxScale, scale);
        }

        CalculateConfidenceEllipse();
        IsValid = true;
    }

}
