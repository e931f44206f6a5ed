/*
 * Draws a rotated ellipse over the chart's plot pane for each entry of the media-information
 * table, and tests live measurement points against the same shapes. View model notifications,
 * chart resizing, axis scale changes, becoming visible, scrolling and zooming all lead to
 * UpdateAllEllipses. That method aligns the overlay with the pane bounds and hands each item's
 * Ellipse shape to UpdateSingleEllipse. Drawing and IsLivePointInEllipse both map the ellipse's
 * axis endpoints from data to pixel coordinates, derive pixel semi-axes from their dot products,
 * and enlarge them by a size factor and a fixed pixel margin. The current view model holds
 * IsLivePointInEllipse as a delegate, and nothing is drawn until Loaded has run and the chart's
 * diagram and pane have been captured.
 */
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.XCRX;
using DevExpress.Xpf.Charts;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ControlSoftware.Views.XCRX
{
    public partial class XCRXRCCloudeLiveChartView : UserControl
    {

        /// <summary>
        /// Null whenever the data context is not this view model type, which the ?. checks below
        /// rely on.
        /// </summary>
        private XCRXRCCloudeLiveChartViewModel vm => DataContext as XCRXRCCloudeLiveChartViewModel;

        /// <summary>
        /// Set on the first Loaded event and not cleared afterwards; UpdateAllEllipses returns
        /// early until then.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Pixels added to each full diameter after scaling, so 10 px on every side, both when
        /// drawing and in the inside test, so both use the same enlarged size.
        /// </summary>
        private double pixelPuffer = 20.0;

        /// <summary>
        /// Captured by chart_Loaded together with diagram and pane, and null until then.
        /// </summary>
        private ChartControl chart;
        private XYDiagram2D diagram;
        private Pane pane;
        /// <summary>
        /// Items control whose generated containers each hold one Ellipse per table item; set by
        /// ellipseOverlay_Loaded.
        /// </summary>
        private ItemsControl ellipseOverlay;

        public XCRXRCCloudeLiveChartView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Loaded += (s, e) => { if (!isLoaded) isLoaded = true; };
        }

        /// <summary>
        /// Moves the property subscription and the ellipse-test delegate from the old view model to
        /// the new one, so a replaced view model no longer triggers redraws or calls into this
        /// view; any other INotifyPropertyChanged context gets only the subscription.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is XCRXRCCloudeLiveChartViewModel oldVm)
            {
                oldVm.PropertyChanged -= ViewModel_PropertyChanged;
                oldVm.CheckPointInEllipseFunc = null;
            }
            else if (e.OldValue is INotifyPropertyChanged oldNotify)
            {
                oldNotify.PropertyChanged -= ViewModel_PropertyChanged;
            }

            if (e.NewValue is XCRXRCCloudeLiveChartViewModel newVm)
            {
                newVm.PropertyChanged += ViewModel_PropertyChanged;

                // Ellipsenberechnung an ViewModel übergeben
                newVm.CheckPointInEllipseFunc = IsLivePointInEllipse;
            }
            else if (e.NewValue is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += ViewModel_PropertyChanged;
            }

        }


        /// <summary>
        /// nameof on the nested member yields just "TableDataSource", so a change of that name
        /// raised by the view model also matches. The redraw is queued at ContextIdle so it runs
        /// after pending layout and rendering, when containers for new items are more likely to
        /// exist.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(XCRXRCCloudeLiveChartViewModel.XCRXRCCloudeMediaInformationViewModel) ||
                e.PropertyName == nameof(XCRXRCCloudeLiveChartViewModel.XCRXRCCloudeMediaInformationViewModel.TableDataSource))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateAllEllipses();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }


        /// <summary>
        /// Skips all work until the control is loaded and the pane has non-empty bounds; items
        /// whose container or Ellipse is not found yet keep their previous state.
        /// </summary>
        private void UpdateAllEllipses()
        {

            if (!isLoaded)
                return;


            if (diagram == null || pane == null || vm?.XCRXRCCloudeMediaInformationViewModel.TableDataSource == null)
                return;

            Rect plotBounds = pane.GetBounds();
            if (plotBounds.IsEmpty)
                return;


            if (diagram == null || pane == null || vm?.XCRXRCCloudeMediaInformationViewModel?.TableDataSource == null)
                return;



            // Places the overlay on the plot pane so each ellipse can be positioned relative to
            // the pane's top-left corner.
            ellipseOverlay.Margin = new Thickness(plotBounds.Left, plotBounds.Top, 0, 0);
            ellipseOverlay.Width = plotBounds.Width;
            ellipseOverlay.Height = plotBounds.Height;

            foreach (var item in vm.XCRXRCCloudeMediaInformationViewModel.TableDataSource)
            {


                // ContainerFromItem returns null for items whose container has not been generated,
                // so those items wait for a later update.
                var container = ellipseOverlay.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                if (container != null)
                {
                    var uiEllipse = FindVisualChild<Ellipse>(container);
                    if (uiEllipse != null)
                    {
                        UpdateSingleEllipse(item, uiEllipse, container, plotBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Invalid and inactive items only hide their container; every other item gets its shape
        /// sized, rotated and positioned from the item's data-space ellipse.
        /// </summary>
        private void UpdateSingleEllipse(XCRXCloudeMediaItem item, Ellipse uiEllipse, ContentPresenter container, Rect plotBounds)
        {
            if (item == null || item.IsValid == false)
            {
                if (container != null)
                {
                    container.Visibility = Visibility.Hidden;
                }
                return;
            }

            if (item.IsActive == false)
            {
                container.Visibility = Visibility.Hidden;
                return;
            }

            // Center in Pixelkoordinaten
            var center = diagram?.DiagramToPoint(item.EllipseCenter.X, item.EllipseCenter.Y).Point ?? default;



            // Single-point items get a fixed 30 px circle with no size factor and no margin.
            double ellipseWidthPixel, ellipseHeightPixel, angle;
            if (item.IsSinglePoint)
            {
                ellipseWidthPixel = 30.0;
                ellipseHeightPixel = 30.0;
                angle = 0.0;
            }
            else
            {
                // The ends of the semi-major and semi-minor axes are mapped to pixels separately,
                // because the two chart axes usually scale differently, and the mapped axes need
                // not stay perpendicular.
                double angleRad = item.EllipseAngle * Math.PI / 180.0;
                double semiMajor = item.EllipseWidth / 2.0;
                double semiMinor = item.EllipseHeight / 2.0;

                // Achsen-Richtungsvektoren im Originalsystem
                double dxMajor = semiMajor * Math.Cos(angleRad);
                double dyMajor = semiMajor * Math.Sin(angleRad);
                double dxMinor = -semiMinor * Math.Sin(angleRad);
                double dyMinor = semiMinor * Math.Cos(angleRad);

                // In Pixelkoordinaten umrechnen
                var majorPx = diagram?.DiagramToPoint(
                    item.EllipseCenter.X + dxMajor,
                    item.EllipseCenter.Y + dyMajor).Point ?? default;

                var minorPx = diagram?.DiagramToPoint(
                    item.EllipseCenter.X + dxMinor,
                    item.EllipseCenter.Y + dyMinor).Point ?? default;

                // Kovarianzmatrix im Pixelraum berechnen
                double dxM = majorPx.X - center.X;
                double dyM = majorPx.Y - center.Y;
                double dxm = minorPx.X - center.X;
                double dym = minorPx.Y - center.Y;

                // a and c are the squared pixel lengths of the two mapped half-axes and b is their
                // dot product; the square roots of this 2×2 matrix's eigenvalues are the semi-axes
                // of the pixel ellipse. Example: width 4, height 2, angle 0, 10 px per x unit and
                // −5 px per y unit give the vectors (20,0) and (0,−5), so a=400, b=0 and c=25.
                double a = dxM * dxM + dyM * dyM;
                double b = dxM * dxm + dyM * dym;
                double c = dxm * dxm + dym * dym;

                // The eigenvalues are trace ± term, where trace is the mean of a and c and det
                // holds half their difference; Max(0, …) stops rounding from producing a negative
                // root. In the example trace=212.5 and term=187.5, so the semi-axes are 20 and 5
                // px and the orientation is 0.
                double trace = (a + c) / 2;
                double det = (a - c) / 2;
                double term = Math.Sqrt(Math.Max(0, det * det + b * b));

                double lambdaMajor = Math.Sqrt(Math.Max(0, trace + term));
                double lambdaMinor = Math.Sqrt(Math.Max(0, trace - term));

                // The angle comes from the same matrix as 0.5·atan2(2b, a−c) and is converted to
                // degrees for the RotateTransform.
                double orientation = 0.5 * Math.Atan2(2 * b, a - c);

                angle = orientation * 180.0 / Math.PI;

                // Each full diameter is scaled by its own factor and widened by pixelPuffer; with
                // both factors at 1, the example gives 2·20+20 = 60 px by 2·5+20 = 30 px.
                ellipseWidthPixel = 2 * lambdaMajor * item.GroessenFaktorX + pixelPuffer;
                ellipseHeightPixel = 2 * lambdaMinor * item.GroessenFaktorY + pixelPuffer;

            }

            uiEllipse.Visibility = Visibility.Visible;
            container.Visibility = Visibility.Visible;

            uiEllipse.Width = ellipseWidthPixel;
            uiEllipse.Height = ellipseHeightPixel;
            // Rotating about the shape's own center keeps it centered on the mapped point.
            uiEllipse.RenderTransformOrigin = new Point(0.5, 0.5);
            uiEllipse.RenderTransform = new RotateTransform(angle);

            // Offsets are relative to the overlay, which already starts at the pane's top-left,
            // and they take effect only if the items panel is a Canvas; center.X 300, pane left 50
            // and width 60 give left 220.
            Canvas.SetLeft(container, center.X - plotBounds.Left - ellipseWidthPixel / 2);
            Canvas.SetTop(container, center.Y - plotBounds.Top - ellipseHeightPixel / 2);


        }

        /// <summary>
        /// Depth-first, pre-order search returning the first descendant of type T, or null if there
        /// is none; the starting element itself is not tested.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T tChild)
                    return tChild;

                var result = FindVisualChild<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Tests a live point, plotted as (Capacitive, Resistance), against the item's enlarged
        /// pixel ellipse; null input, invalid items and single-point items give (false, 0).
        /// </summary>
        public (bool IsInside, int Probability) IsLivePointInEllipse(XCRXCloudeMediaItemDataPoint livePoint, XCRXCloudeMediaItem item)
        {
            if (livePoint == null || item == null || item.IsValid == false || item.IsSinglePoint) return (false, 0);

            // Zentrum der Ellipse in Pixelkoordinaten
            var center = diagram?.DiagramToPoint(item.EllipseCenter.X, item.EllipseCenter.Y).Point ?? default;

            // Lokaler Punkt in Pixelkoordinaten
            var pointPx = diagram?.DiagramToPoint(livePoint.Capacitive, livePoint.Resistance).Point ?? default;

            // Winkel und Achsendurchmesser (halb) im Datenkoordinatenraum
            double angleRad = item.EllipseAngle * Math.PI / 180.0;
            double a = item.EllipseWidth / 2.0;
            double b = item.EllipseHeight / 2.0;

            // Richtungsvektoren in Pixelkoordinaten berechnen
            double dx_a = a * Math.Cos(angleRad);
            double dy_a = a * Math.Sin(angleRad);
            double dx_b = -b * Math.Sin(angleRad);
            double dy_b = b * Math.Cos(angleRad);

            // Uses the same axis-endpoint mapping as UpdateSingleEllipse, so the tested size
            // matches the drawn one.
            var major = diagram?.DiagramToPoint(item.EllipseCenter.X + dx_a, item.EllipseCenter.Y + dy_a).Point ?? default;
            var minor = diagram?.DiagramToPoint(item.EllipseCenter.X + dx_b, item.EllipseCenter.Y + dy_b).Point ?? default;

            // Berechnung der Ellipsenachsen im Pixelkoordinatenraum
            double dxMajor = major.X - center.X;
            double dyMajor = major.Y - center.Y;
            double dxMinor = minor.X - center.X;
            double dyMinor = minor.Y - center.Y;

            // Covariance matrix components
            double A = dxMajor * dxMajor + dyMajor * dyMajor;
            double B = dxMajor * dxMinor + dyMajor * dyMinor;
            double C = dxMinor * dxMinor + dyMinor * dyMinor;

            // Berechnung der Eigenwerte
            double trace = (A + C) / 2.0;
            double delta = (A - C) / 2.0;
            double term = Math.Sqrt(Math.Max(0, delta * delta + B * B));

            double lambdaMajor = Math.Sqrt(Math.Max(0, trace + term));
            double lambdaMinor = Math.Sqrt(Math.Max(0, trace - term));

            // Orientierung
            double orientation = 0.5 * Math.Atan2(2 * B, A - C);

            // rotation is the pixel-space direction of the mapped vector along the principal
            // direction that orientation gives; it is undone on the point offset below.
            var dx = Math.Cos(orientation) * (major.X - center.X) + Math.Sin(orientation) * (minor.X - center.X);
            var rotation = Math.Atan2(Math.Cos(orientation) * (major.Y - center.Y) + Math.Sin(orientation) * (minor.Y - center.Y), dx);

            // Skaliert durch Puffer
            double adjustedA = 2 * lambdaMajor * item.GroessenFaktorX + pixelPuffer;
            double adjustedB = 2 * lambdaMinor * item.GroessenFaktorY + pixelPuffer;

            // Relativer Vektor in Pixelkoordinaten
            double dx_point = pointPx.X - center.X;
            double dy_point = pointPx.Y - center.Y;

            // Rotation zurück ins lokale Ellipsenkoordinaten-System
            double rotatedX = dx_point * Math.Cos(-rotation) - dy_point * Math.Sin(-rotation);
            // After rotating by −rotation, the offset is expressed in the ellipse's own axes, with
            // x along the major axis and y along the minor axis.
            double rotatedY = dx_point * Math.Sin(-rotation) + dy_point * Math.Cos(-rotation);

            // Berechnung der Halbachsen im Pixelraum
            double aa = adjustedA / 2;
            // aa and bb are half the enlarged diameters, the same semi-axes the drawn shape has,
            // margin included.
            double bb = adjustedB / 2;

            // Punkt-in-Ellipse-Test
            if (aa <= 0 || bb <= 0) return (false, 0);

            // The normalized ellipse equation is 0 at the center, 1 on the border and above 1
            // outside; with aa 30 and bb 15, a point rotated to (15, 0) gives 0.25.
            double ellipseTest = (rotatedX * rotatedX) / (aa * aa) + (rotatedY * rotatedY) / (bb * bb);

            // Ermitteln, ob der Wert innerhalb der Ellipse liegt
            bool isInside = ellipseTest <= 1.0;

            // Wahrscheinlichkeit berechnen
            int probability = isInside ? (int)Math.Max(0, (1.0 - Math.Sqrt(ellipseTest)) * 100.0) : 0;

            // Probability falls linearly with the normalized distance: 100 at the center and 0 on
            // the border, and a test value of 0.25 gives (1 − 0.5)·100 = 50; points outside report
            // 0.
            return (isInside, probability);
        }

        /// <summary>
        /// The early return stops a repeated load of the same chart from attaching every handler
        /// again. Size, scroll and zoom changes redraw at once, while axis scale changes and
        /// becoming visible queue the redraw at ContextIdle so the new scale or layout is in place
        /// first.
        /// </summary>
        private void chart_Loaded(object sender, RoutedEventArgs e)
        {
            if (chart == sender) return; // handlers already attached on an earlier Loaded
            chart = sender as ChartControl;

            if (chart != null)
            {
                chart.SizeChanged += (s, args) => UpdateAllEllipses();
                chart.AxisScaleChanged += (s, args) => { Dispatcher.BeginInvoke(new Action(() => { UpdateAllEllipses(); }), System.Windows.Threading.DispatcherPriority.ContextIdle); };
                chart.IsVisibleChanged += (s, args) =>
                {
                    if ((bool)args.NewValue)
                    {
                        Dispatcher.BeginInvoke(new Action(() => UpdateAllEllipses()), System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                };
                // If the diagram is not an XYDiagram2D, diagram and pane stay null and
                // UpdateAllEllipses returns without drawing.
                diagram = chart.Diagram as XYDiagram2D;
                if (diagram != null)
                {
                    diagram.Scroll += (s, args) => UpdateAllEllipses();
                    diagram.Zoom += (s, args) => UpdateAllEllipses();
                    pane = diagram.DefaultPane;
                }
            }
        }

        /// <summary>
        /// UpdateAllEllipses depends on this reference being set before any redraw gets past its
        /// earlier checks.
        /// </summary>
        private void ellipseOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            ellipseOverlay = sender as ItemsControl;
        }


    }
    
}
