/*
 * Turns a mouse wheel event into a zoom direction string for bindings. While either Ctrl key is
 * held, a positive delta gives "In" and zero or negative gives "Out".
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace ControlSoftware.Converter;

public class MouseWheelToZoomDirectionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is MouseWheelEventArgs e)
            if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                Keyboard.IsKeyDown(Key.RightCtrl))
                return e.Delta > 0 ? "In" : "Out";
        // Null also covers wheel input without Ctrl and any value that is not a
        // MouseWheelEventArgs.
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
