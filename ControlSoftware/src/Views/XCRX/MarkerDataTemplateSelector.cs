/*
 * Picks a chart marker template for a DevExpress series point by reading the XCRXMediaItem stored
 * in the point's Tag. Templates are looked up by key from the container element's resources. Any
 * other input, or a failed lookup, yields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Charts;
using ControlSoftware.Models.XCRX;

namespace ControlSoftware.Views.XCRX
{
    public class MarkerDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                var element = container as FrameworkElement;
                // Null is returned if the container is not a FrameworkElement, the item is not a
                // SeriesPoint, or the Tag holds no XCRXMediaItem.
                if (element != null && item is SeriesPoint point && point.Tag is XCRXMediaItem mediaItem)
                {
                    if (mediaItem.Name == "Measured") {
                        return element.FindResource("measuredModel") as DataTemplate;
                    }
                    // Any non-zero Tolerance, including a negative one, selects
                    // toleranceMediaItem; only exactly 0 selects defaultToleranceMediaItem.
                    return mediaItem.Tolerance != 0 ? (element.FindResource("toleranceMediaItem") as DataTemplate) : (element.FindResource("defaultToleranceMediaItem") as DataTemplate);
                }
            }catch (Exception) {
                return null;
            }
            return null;
        }
    }
}
