/*
 * Sets up chart panes and data series according to the sensor type. QCRX and QCRA get capacitive,
 * resistance and temperature panes. LCRX gets capacitive and temperature panes only. Any other
 * type leaves Panes unset and the series list empty. In dev mode, four extra averaging series are
 * added on the capacitive and resistance panes. SeriesVisibility shows or hides only those
 * averaging series.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXLiveChartViewModel : UcLiveChartViewModel<XCRXSensorMeasurementItem>
    {
        public XCRXLiveChartViewModel() 
        {
            // The series list must exist before the sensor-type constructor adds series to it,
            // which it does after running this constructor.
            SensorDataSeries = new List<SensorDataSeriesViewModel>();
            ChartName = "Sensordata Live Chart";
        }
    
        public XCRXLiveChartViewModel(SensorType sensorType)
            : this() 
        {
            switch (sensorType)
            {
                case SensorType.QCRX:
                case SensorType.QCRA:
                    {
                        Panes = [
                            new(XCRXConstants.PaneName_Capacitive, true, false),
                            new(XCRXConstants.PaneName_Resistance, true, false),
                            new(XCRXConstants.Temperature, true, true)
                            ];

                        // The indices refer to the order of the pane list above. Reordering the
                        // panes would put series on the wrong pane.
                        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("Capacitive", XCRXConstants.PaneName_Capacitive, Panes[0]));
                        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("Resistance", XCRXConstants.PaneName_Resistance, Panes[1]));
                        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("SensorTemp", XCRXConstants.Temperature, Panes[2]));

                        // The averaging series exist only in dev mode.
                        if (AppMode.IsDevMode)
                        {
                            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("AvgCapacitive", "AvgCapacitive", Panes[0]));
                            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("AvgWinCapacitive", "AvgWinCapacitive", Panes[0]));
                            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("AvgResistive", "AvgResistive", Panes[1]));
                            SensorDataSeries.Add(SensorDataSeriesViewModel.Create("AvgWinResistive", "AvgWinResistive", Panes[1]));
                        }
                    }
                    break;
                case SensorType.LCRX:
                    {
                        Panes = [
                            new(XCRXConstants.PaneName_Capacitive, true, false),
                            new(XCRXConstants.Temperature, true, true)
                            ];

                        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("Capacitive", XCRXConstants.PaneName_Capacitive, Panes[0]));
                        SensorDataSeries.Add(SensorDataSeriesViewModel.Create("SensorTemp", XCRXConstants.Temperature, Panes[1]));
                    }
                    break;
            }
        }

        public void SeriesVisibility(bool visibility)
        {
            // Selects series by LabelName against the four averaging names. If none exist, as
            // outside dev mode or for LCRX, nothing changes, but the change notification is still
            // raised.
            foreach (var item in SensorDataSeries.Where(c => c.LabelName == "AvgWinCapacitive" || c.LabelName == "AvgCapacitive" || c.LabelName == "AvgResistive" || c.LabelName == "AvgWinResistive"))
            {
                item.Visible = visibility;
            }

            RaisePropertiesChanged(nameof(SensorDataSeries));
        }
    }
}
