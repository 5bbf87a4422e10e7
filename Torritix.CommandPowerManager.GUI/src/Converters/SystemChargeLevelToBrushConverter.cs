/*
 * Picks a brush for the system charge level by testing an exact match with NonTorritixWarningLevel
 * first. Then levels above WarningLevel get the normal brush, levels above AlertLevel the warning
 * brush, and everything else the alert brush. Default brushes are fixed
 * System.Windows.Media.Brushes values, and XAML can override any level or brush inline since
 * ProvideValue returns the instance.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(int), typeof(Brush))]
    public class SystemChargeLevelToBrushConverter : MarkupExtension, IValueConverter
    {
        public int WarningLevel { get; set; }
        public int AlertLevel { get; set; }

        public Brush NormalBrush { get; set; }
        public Brush WarningBrush { get; set; }
        public Brush AlertBrush { get; set; }
        public Brush NonTorritixWarningBrush { get; set; }

        public int NonTorritixWarningLevel { get; set; }

        public SystemChargeLevelToBrushConverter() : base()
        {
            // With these defaults, 101 gives the orange NonTorritix brush, 21 to 100 blue, 6 to 20
            // orange, and 5 or below red. A level of exactly 20 gets WarningBrush because the
            // comparison is strict.
            NonTorritixWarningLevel = 101;
            WarningLevel = 20;
            AlertLevel = 5;
            NormalBrush = Brushes.Blue;
            WarningBrush = Brushes.Orange;
            AlertBrush = Brushes.Red;
            NonTorritixWarningBrush = Brushes.Orange;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush content = null;

            try
            {
                int level = (int)value;
                // The equality test runs before the range checks, so NonTorritixWarningLevel takes
                // its own brush even though it is greater than WarningLevel.
                if (level == NonTorritixWarningLevel)
                {
                    content = NonTorritixWarningBrush;
                }
                else if (level > WarningLevel)
                {
                    content = NormalBrush;
                }
                else if (level > AlertLevel)
                {
                    content = WarningBrush;
                }
                else
                {
                    content = AlertBrush;
                }
            }
            catch (Exception )
            {
                // A value that is not a boxed int gets the dark green brush from the application
                // resources instead of one of the constructor's brushes. A missing key would throw
                // out of this catch, and a resource that is not a SolidColorBrush gives null.
                content = Application.Current.FindResource("BrushDarkGreen") as SolidColorBrush;
            }

            return content;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
