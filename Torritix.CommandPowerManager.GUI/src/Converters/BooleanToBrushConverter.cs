/*
 * Maps a boolean to one of two brushes, white and black by default. It can be used inline in XAML
 * because ProvideValue returns the configured instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Torritix.CommandPowerManager.GUI.Converters
{    
    [ValueConversion(typeof(bool), typeof(System.Windows.Media.Brush))]
    public class BooleanToBrushConverter : MarkupExtension, IValueConverter
    {
        public Brush ValueTrueResult { get; set; }
        public Brush ValueFalseResult { get; set; }

        public BooleanToBrushConverter() : base()
        {
            ValueTrueResult = Brushes.White;
            ValueFalseResult = Brushes.Black;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToBoolean treats null as false and accepts strings such as "True", but
            // throws for text it cannot parse.
            bool valueBool = System.Convert.ToBoolean(value);

            if (valueBool == false)
                return ValueFalseResult;

            return ValueTrueResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back yields true only when the incoming value equals ValueTrueResult, so
            // any other brush becomes false.
            return ValueTrueResult.Equals(value);
        }
    }

}
