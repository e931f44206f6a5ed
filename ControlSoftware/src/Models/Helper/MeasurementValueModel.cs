using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// X-CRX model for measurement values
/// </summary>
public class MeasurementValueModel
{
    /// <summary>
    /// List of mean value capaTEC2 values
    /// </summary>
    public List<ValueModel> MeasuredValuescapaTEC2 { get; set; } = new();

    /// <summary>
    /// List of mean value capaTEC4 values
    /// </summary>
    public List<ValueModel> MeasuredValuescapaTEC4 { get; set; } = new();

    /// <summary>
    /// Returns average of a compensated capaTEC2 value
    /// </summary>
    public long AvgCompensatedcapaTEC2()
    {
        // The setter accepts null, so each list is checked before averaging; null and empty both
        // return 0, which looks the same as a real mean of 0.
        if (MeasuredValuescapaTEC2 == null)
            return 0;
        // Average throws on an empty sequence, so this guard is required.
        if (MeasuredValuescapaTEC2.Count == 0)
            return 0;
        // Convert.ToInt64 rounds halves to even, so means of 2.5 and 3.5 give 2 and 4.
        return Convert.ToInt64(MeasuredValuescapaTEC2.Average(c => c.CValue));
    }

    /// <summary>
    /// Returns average of a raw data capaTEC2 value 
    /// </summary>
    public long AvgRawcapaTEC2()
    {
        if (MeasuredValuescapaTEC2 == null)
            return 0;
        if (MeasuredValuescapaTEC2.Count == 0)
            return 0;
        return Convert.ToInt64(MeasuredValuescapaTEC2.Average(c => c.RValue));
    }

    /// <summary>
    /// Returns average of a compensated capaTEC4 value
    /// </summary>
    public long AvgCompensatedcapaTEC4()
    {
        // Same guards and rounding as the capaTEC2 averages.
        if (MeasuredValuescapaTEC4 == null)
            return 0;
        if (MeasuredValuescapaTEC4.Count == 0)
            return 0;
        return Convert.ToInt64(MeasuredValuescapaTEC4.Average(c => c.CValue));
    }

    /// <summary>
    /// Returns average of a raw data capaTEC4 value 
    /// </summary>
    public long AvgRawcapaTEC4()
    {
        if (MeasuredValuescapaTEC4 == null)
            return 0;
        if (MeasuredValuescapaTEC4.Count == 0)
            return 0;
        return Convert.ToInt64(MeasuredValuescapaTEC4.Average(c => c.RValue));
    }
}
