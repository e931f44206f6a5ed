/*
 * Turns a key event into a zoom direction string: with either Ctrl key held, the plus keys give
 * "In" and the minus keys give "Out", and every other case gives null. Converting back is not
 * supported.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace ControlSoftware.Converter
{
    public class KeyToZoomDirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is KeyEventArgs args)
            {
                // Ctrl is read from the live keyboard state, not from the event arguments.
                if (!(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    return null;

                if (args.Key == Key.Add || args.Key == Key.OemPlus)
                    return "In";

                if (args.Key == Key.Subtract || args.Key == Key.OemMinus)
                    return "Out";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
