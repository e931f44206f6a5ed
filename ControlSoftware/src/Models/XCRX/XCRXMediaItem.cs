/*
 * Describes one reference medium at a single capacitive/resistance point with a circular
 * tolerance, tested against live readings by CalculateIsMatched. IsMatched, MatchPercentage,
 * IsActive and the two marker sizes notify bindings; the other properties raise nothing when
 * changed.
 */
using DevExpress.Mvvm;
using System.Windows.Media;

namespace ControlSoftware.Models.XCRX;
public class XCRXMediaItem : ViewModelBase
{
    public int Id { get; set; }
    public double Capacitive { get; set; } = 0.0;
    public double Resistance { get; set; } = 0.0;
    public Color ColorCode { get; set; }
    public string Name { get; set; } = string.Empty;

    public double Tolerance { get; set; }
    /// <summary>
    /// Builds a new, unfrozen brush from ColorCode on every read.
    /// </summary>
    public SolidColorBrush ColorCodeBrush
    {
        get
        {
            Color color = ColorCode;
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }
    }

    public double CalculatedMarkerSizeCapa
    {
        get { return GetValue<double>(); }
        set { SetValue(value); }
    }
    public double CalculatedMarkerSizeRes
    {
        get { return GetValue<double>(); }
        set { SetValue(value); }
    }
    public bool IsMatched
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }
    public int MatchPercentage
    {
        get { return GetValue<int>(); }
        set { SetValue(value); }
    }
    public bool IsActive { get => GetValue<bool>(); set => SetValue(value); }
    public bool IsDefault { get; set; }

    /// <summary>
    /// Uses the Euclidean distance in the capacitive/resistance plane, which must be strictly below
    /// Tolerance to match. For center (100,50) and tolerance 10, reading (103,54) is 5 away and
    /// scores 50, while (106,58) is exactly 10 away and scores 0. A zero or negative tolerance
    /// never matches, so the division is never reached.
    /// </summary>
    public (bool isMatched, int percentage) CalculateIsMatched(double capa, double res)
    {
        double dist = Math.Sqrt(Math.Pow(capa - Capacitive, 2) + Math.Pow(res - Resistance, 2));
        bool matched = dist < Tolerance;

        int percentage = 0;

        if (matched)
        {
            percentage = (int)Math.Max(0, 100 - (dist / Tolerance) * 100);
        }
        else
        {
            percentage = 0;
        }

        IsMatched = matched;
        MatchPercentage = percentage;
        return (matched, percentage);
    }
}
