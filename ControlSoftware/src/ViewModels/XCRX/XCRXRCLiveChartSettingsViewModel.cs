/*
 * Holds the axis settings of a live chart that plots capacitive and resistance values: limits,
 * visible ranges, log flags, grid and averaging options. Limits come from the sensor type's
 * min/max table, and InitDefaultValues applies them together with every other default; ResetScale
 * calls it again. Readings arrive through the generic internal setters, which turn cloud data into
 * XCRXMediaItem objects, store them in actualMediaItem or mediaItems, and refit the range when
 * AutoFitTo selects that source. A fit pads the data range and clamps it to the Min/Max limits
 * before writing the Start/End properties, which the chart reads.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.XCRX;

public class XCRXRCLiveChartSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// None leaves the range to the user; Actual follows the latest reading; All uses every stored
    /// point; AllSaved uses only active points that are not marked default.
    /// </summary>
    public enum AutoFitToOptions
    {
        None,
        Actual,
        All,
        AllSaved
    }

    public enum AvgMode
    {
        None,
        Avg,
        AvgWin
    }

    /// <summary>
    /// Limits for the sensor type given to the constructor; the constructor sets them and nothing
    /// else in this class changes them.
    /// </summary>
    private MinMaxValues minMaxValues;

    public bool CapLog
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// Lower capacitive limit; fitting never sets CapScaleStart below it.
    /// </summary>
    public double CapScaleMin
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double CapScaleMax
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double CapScaleValue
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    /// <summary>
    /// Visible capacitive range start, written by the fit methods and reset to CapScaleMin by
    /// InitDefaultValues.
    /// </summary>
    public double CapScaleStart
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double CapScaleEnd
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    //--------------------------------------
    public bool ResLog
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public double ResScaleMin
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double ResScaleMax
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double ResScaleValue
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double ResScaleStart
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public double ResScaleEnd
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    /// <summary>
    /// Any mode other than None disables the manual scale options, so the user cannot edit a range
    /// that the next reading would overwrite; the enabled flag is updated and announced before the
    /// mode itself is stored.
    /// </summary>
    public AutoFitToOptions AutoFitTo
    {
        get => GetValue<AutoFitToOptions>();
        set
        {
            switch (value)
            {
                case AutoFitToOptions.Actual:
                case AutoFitToOptions.All:
                case AutoFitToOptions.AllSaved:
                    ScaleOptionsIsEnabled = false;
                    break;
                default:
                    ScaleOptionsIsEnabled = true;
                    break;
            }
            RaisePropertiesChanged(nameof(ScaleOptionsIsEnabled));
            SetValue(value);
        }
    }

    public bool AutoGrid
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public double GridSpacing
    {
        get => GetValue<double>();
        set => SetValue(value);
    }

    public bool ScaleOptionsIsEnabled
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool MatchesVisibility
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool DontUpdateAfterLoad
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public float MinMatchingTimeMs
    {
        get => GetValue<float>();
        set => SetValue(value);
    }

    public AvgMode AverageMode
    {
        get => GetValue<AvgMode>();
        set => SetValue(value);
    }

    public Visibility AvgSettingsVisibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    public Visibility CarouselSettingsVisibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    public event EventHandler Loaded;
    /// <summary>
    /// Starts as an empty item rather than null, so the FitTo commands below are not blocked before
    /// the first reading arrives.
    /// </summary>
    private XCRXMediaItem actualMediaItem = new XCRXMediaItem();
    private List<XCRXMediaItem> mediaItems = [];

    public XCRXRCLiveChartSettingsViewModel(SensorType sensorType)
    {
        // InitDefaultValues reads minMaxValues, so this assignment must come first.
        minMaxValues = XCRXConstants.GetMinMaxValues(sensorType);
        InitDefaultValues();
    }

    /// <summary>
    /// Resets both visible ranges to the full limits and AutoFitTo to All. Setting AutoFitTo goes
    /// through its setter, which already clears ScaleOptionsIsEnabled. The final notification list
    /// refreshes bindings even where a value did not change, as happens when ResetScale runs a
    /// second time.
    /// </summary>
    private void InitDefaultValues()
    {
        CapLog = false;
        CapScaleMin = minMaxValues.RCLiveChartScaleCapacitive_Min;
        CapScaleMax = minMaxValues.RCLiveChartScaleCapacitive_Max;
        CapScaleValue = minMaxValues.RCLiveChartScaleCapacitive_Max;
        CapScaleStart = minMaxValues.RCLiveChartScaleCapacitive_Min;
        CapScaleEnd = minMaxValues.RCLiveChartScaleCapacitive_Max;
        //--------------------------------------
        ResLog = false;
        ResScaleMin = minMaxValues.RCLiveChartScaleResistance_Min;
        ResScaleMax = minMaxValues.RCLiveChartScaleResistance_Max;
        ResScaleValue = minMaxValues.RCLiveChartScaleResistance_Max;
        ResScaleStart = minMaxValues.RCLiveChartScaleResistance_Min;
        ResScaleEnd = minMaxValues.RCLiveChartScaleResistance_Max;
        //--------------------------------------
        AutoFitTo = AutoFitToOptions.All;
        AutoGrid = true;
        GridSpacing = 250;
        ScaleOptionsIsEnabled = false;
        MatchesVisibility = false;
        MinMatchingTimeMs = 1000;
        AverageMode = AvgMode.None;
        AvgSettingsVisibility = Visibility.Collapsed;
        CarouselSettingsVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Collapsed;
        RaisePropertiesChanged(
            nameof(CapScaleMin),
            nameof(CapScaleMax),
            nameof(CapScaleValue),
            nameof(CapScaleStart),
            nameof(CapScaleEnd),
            nameof(ResScaleMin),
            nameof(ResScaleMax),
            nameof(ResScaleValue),
            nameof(ResScaleStart),
            nameof(ResScaleEnd),
            nameof(AutoFitTo),
            nameof(AutoGrid),
            nameof(GridSpacing),
            nameof(ScaleOptionsIsEnabled),
            nameof(MatchesVisibility),
            nameof(MinMatchingTimeMs),
            nameof(AverageMode),
            nameof(AvgSettingsVisibility)
        );
    }

    /// <summary>
    /// Pads each bound by 50 and clamps it to the limits. Example: cMin 120, cMax 980, CapScaleMin
    /// 0, CapScaleMax 1000 gives 70 and 1030, and 1030 is clamped to 1000.
    /// </summary>
    private (double capMin, double capMax, double resMin, double resMax) CalculateScales(double cMin, double cMax, double rMin, double rMax)
    {
        var capMin = cMin - 50;
        if (capMin < CapScaleMin) capMin = CapScaleMin;
        var capMax = cMax + 50;
        if (capMax > CapScaleMax) capMax = CapScaleMax;
        var resMin = rMin - 50;
        if (resMin < ResScaleMin) resMin = ResScaleMin;
        var resMax = rMax + 50;
        if (resMax > ResScaleMax) resMax = ResScaleMax;
        return (capMin, capMax, resMin, resMax);
    }

    /// <summary>
    /// Takes the extremes of the list and pads them through the overload above. The Start/End
    /// properties are written only when setValuesToScaleProperties is true; CompareAndSet passes
    /// false so it can compute without moving the chart.
    /// </summary>
    private (double CapacitiveMin, double CapacitiveMax, double ResistanceMin, double ResistanceMax) CalculateScales(List<XCRXMediaItem> mediaItems, bool setValuesToScaleProperties)
    {
        if (mediaItems == null || mediaItems.Count == 0)
        {
            // An empty or null list yields the current visible range unchanged and writes nothing.
            return (CapScaleStart, CapScaleEnd, ResScaleStart, ResScaleEnd);
        }

        double capacitiveMin = mediaItems.Min(x => x.Capacitive);
        double capacitiveMax = mediaItems.Max(x => x.Capacitive);
        double resistanceMin = mediaItems.Min(x => x.Resistance);
        double resistanceMax = mediaItems.Max(x => x.Resistance);

        var result = CalculateScales(capacitiveMin, capacitiveMax, resistanceMin, resistanceMax);
        if (setValuesToScaleProperties)
        {
            CapScaleStart = result.capMin;
            CapScaleEnd = result.capMax;
            ResScaleStart = result.resMin;
            ResScaleEnd = result.resMax;
        }
        return result;
    }
    /// <summary>
    /// Returns true only when each of the four left values is strictly below its right counterpart;
    /// one tie or one exception gives false.
    /// </summary>
    private static bool IsLeftGreaterThanRight(double cMin1, double cMax1, double rMin1, double rMax1, double cMin2, double cMax2, double rMin2, double rMax2)
    {
        return cMin1 < cMin2 && cMax1 < cMax2 && rMin1 < rMin2 && rMax1 < rMax2;
    }

    /// <summary>
    /// Stores the reading in every mode, but only Actual mode refits the range here.
    /// </summary>
    private void SetActualMeasurementValue(XCRXMediaItem actualMediaItem)
    {
        this.actualMediaItem = actualMediaItem;
        if (AutoFitTo == AutoFitToOptions.Actual)
        {
            FitToActualValues();
        }
    }

    /// <summary>
    /// Builds a window of 5000 on each side of the latest reading, then pads it by 50 and clamps
    /// it. Example: capacitive 20000 gives 14950 to 25050 before clamping.
    /// </summary>
    public void FitToActualValues()
    {
        if (this.actualMediaItem is null) return;

        var capacitive = actualMediaItem.Capacitive;
        var variation = 5000;
        var result = CalculateScales(
            capacitive - variation,
            capacitive + variation,
            actualMediaItem.Resistance - variation,
            actualMediaItem.Resistance + variation
        );
        CapScaleStart = result.capMin;
        CapScaleEnd = result.capMax;
        ResScaleStart = result.resMin;
        ResScaleEnd = result.resMax;
    }

    /// <summary>
    /// Replaces the stored list; All and AllSaved refit from it, while Actual and None keep the
    /// current range.
    /// </summary>
    private void SetMeasurementValues(List<XCRXMediaItem> mediaItems)
    {
        this.mediaItems = mediaItems;
        if (AutoFitTo == AutoFitToOptions.All)
        {
            FitToAllValues();
        }
        else if (AutoFitTo == AutoFitToOptions.AllSaved)
        {
            FitToAllSavedValues();
        }
    }

    public void FitToAllValues()
    {
        if (mediaItems is null || mediaItems.Count == 0) return;
        CalculateScales(mediaItems, true);
    }

    public void FitToAllSavedValues()
    {
        if (mediaItems is null || mediaItems.Count == 0) return;
        // When the filter leaves no points, CalculateScales returns the current range and writes
        // nothing, so the chart keeps its range.
        CalculateScales(mediaItems.Where(x => x.IsActive && !x.IsDefault).ToList(), true);
    }

    /// <summary>
    /// For some reason to update grid spacing we need to call this method
    /// </summary>
    public void UpdateGridSpacing()
    {
        // Raising the value by 10 and restoring it produces two notifications, so a bound chart
        // re-applies the spacing while the stored value ends up the same.
        GridSpacing += 10;
        RaisePropertiesChanged(nameof(GridSpacing));
        GridSpacing -= 10;
        RaisePropertiesChanged(nameof(GridSpacing));
    }

    /// <summary>
    /// Changes nothing and only suggests a mode. Default points (such as an appended live point)
    /// are compared with active non-default ones. All is returned only when every padded bound of
    /// the defaults lies strictly below the matching bound of the saved points, otherwise AllSaved.
    /// An empty side falls back to the current range.
    /// </summary>
    public AutoFitToOptions CompareAndSet()
    {
        if (mediaItems == null || mediaItems.Count == 0)
        {
            return AutoFitToOptions.All;
        }

        var defaultCalculatedScales = CalculateScales(mediaItems.Where(x => x.IsDefault).ToList(), false);
        var actualCalculatedScales = CalculateScales(mediaItems.Where(x => x.IsActive && !x.IsDefault).ToList(), false);
        if (!IsLeftGreaterThanRight(
            defaultCalculatedScales.CapacitiveMin,
            defaultCalculatedScales.CapacitiveMax,
            defaultCalculatedScales.ResistanceMin,
            defaultCalculatedScales.ResistanceMax,
            actualCalculatedScales.CapacitiveMin,
            actualCalculatedScales.CapacitiveMax,
            actualCalculatedScales.ResistanceMin,
            actualCalculatedScales.ResistanceMax))
        {
            return AutoFitToOptions.AllSaved;
        }
        else
        {
            return AutoFitToOptions.All;
        }
    }


    /// <summary>
    /// Each read of these properties builds a new command. Reset restores every default, including
    /// AutoFitTo All.
    /// </summary>
    public ICommand ResetScale => new DelegateCommand(
        () =>
        {
            InitDefaultValues();
        }
    );
    public ICommand FitToActual => new DelegateCommand(
        () =>
        {
            if (actualMediaItem is not null) FitToActualValues();
        }
    );

    /// <summary>
    /// Gated on actualMediaItem; FitToAllValues checks itself whether mediaItems is empty.
    /// </summary>
    public ICommand FitToAllPoints => new DelegateCommand(
        () =>
        {
            if (actualMediaItem is not null) FitToAllValues();
        }
    );

    public ICommand FitToAllSavedPoints => new DelegateCommand(
        () =>
        {
            if (actualMediaItem is not null) FitToAllSavedValues();
        }
    );

    /// <summary>
    /// Raises Loaded for any subscribers; with none, nothing happens.
    /// </summary>
    public void OnLoaded()
    {
        Loaded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Hiding the averaging settings also resets AverageMode to None, so averaging the user can no
    /// longer see does not stay active.
    /// </summary>
    internal void SetAvgSettingsVisibility(bool visibility)
    {
        AvgSettingsVisibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        if (!visibility)
        {
            AverageMode = AvgMode.None;
        }
        RaisePropertiesChanged(nameof(AvgSettingsVisibility));
    }

    /// <summary>
    /// Accepts either an XCRXMediaItem or a cloud data point. A data point is wrapped as an item
    /// marked IsDefault, which CompareAndSet and FitToAllSavedValues treat as a default point. Any
    /// other type, and null, throws.
    /// </summary>
    internal void SetActualMeasurementValue<T>(T p)
    {
        if (p is XCRXMediaItem actualMediaItem)
        {
            SetActualMeasurementValue(actualMediaItem);
        }
        else if (p is XCRXCloudeMediaItemDataPoint dataPoint)
        {
            SetActualMeasurementValue(new XCRXMediaItem
            {
                Capacitive = dataPoint.Capacitive,
                Resistance = dataPoint.Resistance,
                IsActive = dataPoint.IsActive,
                IsDefault = true
            });
        }
        else
        {
            throw new ArgumentException($"Unsupported type: {typeof(T)}. Expected types are: {typeof(XCRXMediaItem)}, {typeof(XCRXCloudeMediaItemDataPoint)}");
        }
    }

    internal void SetMeasurementValues<T>(List<T> mediaItemsInput, XCRXCloudeMediaItemDataPoint livePoint)
    {
        if (mediaItemsInput is List<XCRXMediaItem> mediaItems)
        {
            SetMeasurementValues(mediaItems);
        }
        else if (mediaItemsInput is List<XCRXCloudeMediaItem> cloudMediaItems)
        {
            // Flattens the points of every cloud item that has Points into one list, copying
            // values and the active flag; these items keep IsDefault false, so they count as saved
            // points.
            var localMediaItems = cloudMediaItems
                .Where(x => x.Points is not null)
                .SelectMany(x => x.Points ?? [])
                .Select(x => new XCRXMediaItem { Capacitive = x.Capacitive, Resistance = x.Resistance, IsActive = x.IsActive })
                .ToList();
            // The live point is appended as the only default item, so CompareAndSet compares it
            // with the saved points.
            if (livePoint is not null)
            {
                localMediaItems.Add(new XCRXMediaItem
                {
                    Capacitive = livePoint.Capacitive,
                    Resistance = livePoint.Resistance,
                    IsActive = livePoint.IsActive,
                    IsDefault = true
                });
            }
            SetMeasurementValues(localMediaItems.ToList());
        }
        else
        {
            // Lists of any other element type, and a null list, end here.
            throw new ArgumentException($"Unsupported type: {typeof(T)}. Expected types are: List<{typeof(XCRXMediaItem)}>, List<{typeof(XCRXCloudeMediaItem)}>");
        }
    }
}
