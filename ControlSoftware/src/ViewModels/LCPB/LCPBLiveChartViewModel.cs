/*
 * Sets up the LCPB live chart with three panes for capaTEC2, capaTEC4 and temperature. Each series
 * is created with a name and a label and is tied to one of those panes. Dev mode adds raw and
 * averaged series for both channels, and SeriesVisibility shows or hides the averaged ones.
 */
using ControlSoftware.Models.LCPB;
using DevExpress.Xpf.Charts;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBLiveChartViewModel : UcLiveChartViewModel<LCPBSensorMeasurementItem>
{
    public LCPBLiveChartViewModel()
    {
        // The order matters, because the series below refer to the panes by index 0, 1 and 2.
        Panes =
        [
            new MeasurableQuantityPaneViewModel("capaTEC2", true, false),
            new MeasurableQuantityPaneViewModel("capaTEC4", true, false),
            new MeasurableQuantityPaneViewModel("Temperature [°C]", true, true)
        ];

        SensorDataSeries = [];

        // In dev mode the raw and averaging series come before the compensated series in the same
        // pane, so the series order differs from normal mode.
        if (AppMode.IsDevMode)
        {
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC2raw", "capaTEC2 Raw", Panes[0]));
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC2AVG", "capaTEC2AVG", Panes[0]));
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC2AvgWin", "capaTEC2AvgWin", Panes[0]));
        }

        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC2compensated", "capaTEC2", Panes[0]));

        if (AppMode.IsDevMode)
        {
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC4raw", "capaTEC4 Raw", Panes[1]));
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC4AVG", "capaTEC4AVG", Panes[1]));
            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC4AvgWin", "capaTEC4AvgWin", Panes[1]));
        }

        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("capaTEC4compensated", "capaTEC4", Panes[1]));
        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("SensorTemp", "Temperature [°C]", Panes[2]));

        ChartName = "Sensordata Live Chart";

    }

    public void SeriesVisibility(bool visibility)
    {
        // Only the four averaging labels are matched and the raw series are left alone; outside
        // dev mode none of them exist, so only the change notification happens.
        var averageSeries = SensorDataSeries.Where(c => c.LabelName is "capaTEC4AvgWin" or "capaTEC2AvgWin" or "capaTEC2AVG" or "capaTEC4AVG");
        foreach (var series in averageSeries)
        {
            series.Visible = visibility;
        }
        RaisePropertiesChanged(nameof(SensorDataSeries));
    }
}
