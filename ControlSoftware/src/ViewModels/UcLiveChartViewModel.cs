/*
 * Holds live sensor readings for a chart in a RealTimeDataCollection guarded by a lock and capped
 * at 2000 items. The non-generic base supplies pane and series lists and a zoom limit for the time
 * axis. Single readings are appended and the oldest ones trimmed, while a list of readings
 * replaces the whole contents. ClearData empties the collection and then raises
 * ClearDataSourceEvent. Exceptions inside these updates are caught and dropped.
 */
using ControlSoftware.Models;
using DevExpress.Mvvm;
using DevExpress.Xpf.Charts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlSoftware.ViewModels;

public class UcLiveChartViewModel<TSensorMeasurementItem> : UcLiveChartViewModelBase
    where TSensorMeasurementItem : ISensorMeasurementItem
{
    /// <summary>
    /// Every change this class makes to dataSource happens while holding this lock.
    /// </summary>
    private readonly object sync = new();
    private RealTimeDataCollection<TSensorMeasurementItem> dataSource = [];

    public override object DataSource => dataSource;

    public int MaxCount => 2000;

    public event ClearDataSource? ClearDataSourceEvent;
    public delegate void ClearDataSource();

    public UcLiveChartViewModel() : base() => this.dataSource = [];

    public override System.Windows.Input.ICommand ClearData
    {
        get
        {
            return new DelegateCommand(() =>
            {
                try
                {
                    lock (sync)
                    {
                        this.dataSource.Clear();
                    }
                }
                catch (Exception)
                {
                }

                // Raised after the lock is released, even if Clear threw.
                ClearDataSourceEvent?.Invoke();
            });
        }
    }

    /// <summary>
    /// Null items are ignored. After each add, anything beyond MaxCount is removed from the front,
    /// so when the 2001st item arrives the oldest one is dropped.
    /// </summary>
    public void UpdateChartData(TSensorMeasurementItem item)
    {
        try
        {
            if (item == null)
            {
                return; // refuse to forward!
            }

            lock (sync)
            {
                this.dataSource.Add(item);
                if (this.dataSource.Count > MaxCount)
                {
                    this.dataSource.RemoveRangeAt(0, this.dataSource.Count - MaxCount);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Replaces the contents. A list longer than MaxCount is sorted by Count and only its last 2000
    /// items are kept: for 2500 items, the first 500 after sorting are skipped. A shorter list is
    /// added in the order given.
    /// </summary>
    public void UpdateChartData(List<TSensorMeasurementItem> items)
    {
        try
        {
            if (items == null)
            {
                return;
            }

            lock (sync)
            {
                this.dataSource.Clear();

                if (items.Count > MaxCount)
                {
                    List<TSensorMeasurementItem> updatedItems = items.OrderBy(c => c.Count).Skip(items.Count - MaxCount).ToList();
                    this.dataSource.AddRange(updatedItems);
                }
                else
                {
                    this.dataSource.AddRange(items);
                }

                if (this.dataSource.Count > MaxCount)
                {
                    this.dataSource.RemoveRangeAt(0, this.dataSource.Count - MaxCount);
                }
            }
        }
        catch (Exception)
        {
        }
    }
}

public class UcLiveChartViewModelBase : ViewModelBase
{
    private const double MaxVisualRangeLengthMilliseconds = 1000.0;

    public string ChartName { get; internal set; } = string.Empty;
    public List<MeasurableQuantityPaneViewModel> Panes
    {
        get { return GetValue<List<MeasurableQuantityPaneViewModel>>(); }
        set { SetValue(value); }
    }

    public List<SensorDataSeriesViewModel> SensorDataSeries
    {
        get { return GetValue<List<SensorDataSeriesViewModel>>(); }
        set { SetValue(value); }
    }

    /// <summary>
    /// Cancels any zoom on an AxisX2D whose new range would span more than 1000 units; other axes
    /// zoom freely. For example, a new range of 0 to 1500 is cancelled, while 0 to 800 is allowed.
    /// </summary>
    public static void LimitZoom(XYDiagram2DBeforeZoomEventArgs e) // Limit the maximum visible range of the Time Axis
    {
        if (!(e.Axis is AxisX2D))
        {
            return;
        }

        if (e.NewRange.Max - e.NewRange.Min > MaxVisualRangeLengthMilliseconds)
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// The base supplies no data and no clear command; UcLiveChartViewModel overrides both.
    /// </summary>
    public virtual object? DataSource => null;
    public virtual System.Windows.Input.ICommand? ClearData => null;
}
