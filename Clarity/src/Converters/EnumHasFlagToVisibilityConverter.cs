/*
 * Shows or hides an element depending on whether a bound enum value has the flag given as the
 * converter parameter. Conversion back is not supported.
 */
namespace Torritix.Clarity.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;

    [ValueConversion(typeof(Enum), typeof(System.Windows.Visibility))]
    public class EnumHasFlagToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public System.Windows.Visibility TrueResult { get; set; }

        public System.Windows.Visibility FalseResult { get; set; }

        public EnumHasFlagToVisibilityConverter()
            : base()
        {
            TrueResult = System.Windows.Visibility.Visible;
            FalseResult = System.Windows.Visibility.Collapsed;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool hasFlag = false;

            try
            {
                // Any failure is swallowed and gives FalseResult, such as a null, a parameter that
                // is a string rather than an enum, or an enum of another type. For example, a
                // value of Read|Write with parameter Write gives TrueResult.
                hasFlag = ((Enum)value).HasFlag((Enum)parameter);
            }
            catch (Exception) { }

            return hasFlag ? TrueResult : FalseResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
