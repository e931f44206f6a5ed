/*
 * Picks one of four data templates for a one-point wizard page from its page type. Items that are
 * not page view models get null, and the template properties are set from outside, for example in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.ViewModels.LCPB;

public class OnePointPageTemplateSelector : DataTemplateSelector
{
    public DataTemplate? StartTemplate { get; set; }
    public DataTemplate? SetupTemplate { get; set; }
    public DataTemplate? CalTemplate { get; set; }
    public DataTemplate? CalFinTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Any item that is not a page view model, including null, gets no template.
        if (item is not OnePointPageViewModel)
        {
            return default;
        }

        if (item is OnePointPageViewModel model)
        {
            // A matching page type whose template property was never set also returns null.
            switch (model.Type)
            {
                case OnePointPageType.Start:
                    return StartTemplate;

                case OnePointPageType.Setup:
                    return SetupTemplate;

                case OnePointPageType.Cal:
                    return CalTemplate;

                case OnePointPageType.CalFin:
                    return CalFinTemplate;
            }
        }
        // Reached only for a page type outside the four cases, which falls back to the base
        // selector.
        return base.SelectTemplate(item, container);

    }
}
