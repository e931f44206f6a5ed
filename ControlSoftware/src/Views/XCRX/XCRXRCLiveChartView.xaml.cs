/*
 * Keeps point markers on the live chart sized to each media item's tolerance by converting
 * tolerance from data units to pixels when the chart loads, its axis scale changes or the control
 * is resized.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Xpf.Charts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.Views.XCRX
{
    public partial class XCRXRCLiveChartView : UserControl
    {
        public XCRXRCLiveChartView()
        {
            InitializeComponent();
            
            chart.Loaded += (s, e) => RecalculateMarkerSizes(s, e);
            chart.AxisScaleChanged += (s, e) => RecalculateMarkerSizes(s, e);
            this.SizeChanged += (s, e) => RecalculateMarkerSizes(s, e);
        }
        /// <summary>
        /// Pixels per unit come from mapping each axis's whole range to pixels and dividing by its
        /// data span; 400 px over a span of 100 gives 4 px per unit, so tolerance 5 yields a 40 px
        /// marker.
        /// </summary>
        private void RecalculateMarkerSizes(object sender, RoutedEventArgs e)
        {
            // Any exception is swallowed, so a failed pass skips the remaining updates.
            try
            {
                if (chart.Diagram is XYDiagram2D diagram)
                {
                    DevExpress.Xpf.Charts.Range xWhole = diagram.AxisX.WholeRange;
                    DevExpress.Xpf.Charts.Range yWhole = diagram.AxisY.WholeRange;

                    ControlCoordinates xStart = diagram.DiagramToPoint(Convert.ToDouble(xWhole.MinValue), 0);
                    ControlCoordinates xEnd = diagram.DiagramToPoint(Convert.ToDouble(xWhole.MaxValue), 0);
                    ControlCoordinates yStart = diagram.DiagramToPoint(0, Convert.ToDouble(yWhole.MinValue));
                    ControlCoordinates yEnd = diagram.DiagramToPoint(0, Convert.ToDouble(yWhole.MaxValue));

                    double horizontalPixelRange = xEnd.Point.X - xStart.Point.X;
                    // Screen y grows downward, so the pixel y of the axis minimum is subtracted
                    // from first to give a positive height.
                    double verticalPixelRange = yStart.Point.Y - yEnd.Point.Y;

                    double horizontalDataRange = Convert.ToDouble(xWhole.ActualMaxValue) - Convert.ToDouble(xWhole.ActualMinValue);
                    double verticalDataRange = Convert.ToDouble(yWhole.ActualMaxValue) - Convert.ToDouble(yWhole.ActualMinValue);

                    double pixelPerUnitX = horizontalPixelRange / horizontalDataRange;
                    double pixelPerUnitY = verticalPixelRange / verticalDataRange;

                    // ToList snapshots the series before iterating; only points tagged with an
                    // XCRXMediaItem are resized.
                    foreach (var series in diagram.Series.ToList())
                    {
                        if (series is PointSeries2D pointSeries)
                        {
                            foreach (var point in pointSeries.Points)
                            {
                                if (point.Tag is XCRXMediaItem item)
                                {
                                    item.CalculatedMarkerSizeCapa = pixelPerUnitX * item.Tolerance * 2.0;
                                    item.CalculatedMarkerSizeRes = pixelPerUnitY * item.Tolerance * 2.0;
                                }
                            }
                        }
                    }
                    // Forces a synchronous layout pass so the new sizes show at once.
                    chart.UpdateLayout();
                }
            }
            catch (Exception)
            {

            }
        }
        private void TableView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
