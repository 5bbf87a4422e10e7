/*
 * Converts a boolean-like value to one of two configurable Visibility values, Visible and
 * Collapsed by default. Because ProvideValue returns the converter itself, it can be used inline
 * as a markup extension.
 */
namespace Torritix.Clarity.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;

    [ValueConversion(typeof(bool), typeof(System.Windows.Visibility))]
    public class BoolToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public BoolToVisibilityConverter()
            : base()
        {
            this.ValueTrueResult = System.Windows.Visibility.Visible;
            this.ValueFalseResult = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Visibility ValueTrueResult
        /// </summary>
        public System.Windows.Visibility ValueTrueResult
        {
            get;
            set;
        }

        /// <summary>
        /// Visibility ValueFalseResult
        /// </summary>
        public System.Windows.Visibility ValueFalseResult
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToBoolean turns null into false and parses "True" or "False" strings;
            // other strings throw FormatException.
            bool boolValue = System.Convert.ToBoolean(value);
            return boolValue ? this.ValueTrueResult : this.ValueFalseResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true only when the value equals ValueTrueResult, so with the defaults Hidden
            // converts back to false.
            return this.ValueTrueResult.Equals(value);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
