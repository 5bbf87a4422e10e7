/*
 * Negates a boolean in both binding directions, using one helper for each.
 */
namespace Torritix.Clarity.Converters
{
    using System;
    using System.Windows.Data;

    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return InvertBoolean(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return InvertBoolean(value);
        }

        private object InvertBoolean(object value)
        {
            // A null or non-boolean value yields Binding.DoNothing, so the binding leaves its
            // target unchanged rather than receiving a wrong value.
            bool? boolValue = value as bool?;
            if (boolValue.HasValue)
                return !boolValue.Value;
            else
                return Binding.DoNothing;
        }
    }
}
