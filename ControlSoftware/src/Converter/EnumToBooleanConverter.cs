/*
 * Binds an enum property to toggle controls: Convert gives true when the value's name matches the
 * converter parameter, ignoring case, and ConvertBack turns a true state into the enum member
 * named by the parameter.
 */
using System.Globalization;
using System.Windows.Data;

namespace ControlSoftware.Converter
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || value == null)
            {
                return false;
            }

            string parameterString = parameter.ToString();

            if (String.IsNullOrEmpty(parameterString)) return false;

            return value.ToString().Equals(parameterString, StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                return null;
            }

            if (!(bool)value)
            {
                // A false state leaves the source untouched, so unchecking one control never
                // overwrites the member picked by another.
                return Binding.DoNothing;
            }

            return Enum.Parse(targetType, parameter.ToString());
        }
    }
}
