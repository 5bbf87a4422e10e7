/*
 * Chooses a brush for a battery charge level across four bands: empty at or below Threshold, then
 * critical, warning, and normal above WarningLevel. The bands are tested top-down with strict
 * greater-than comparisons, so each bound belongs to the lower band. Default brushes come from the
 * application resources when the converter is constructed, and XAML can override any level or
 * brush since ProvideValue returns this instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Torritix.CommandPowerManager.GUI.Converters
{    
    /// <summary>
    /// This converter is used in calculating the brush based on the charge level of the battery
    /// </summary>
    [ValueConversion(typeof(int), typeof(Brush))]
    public class BatteryChargeToBrushConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Never assigned in the constructor, so it defaults to 0, and a level of 0 or less gives
        /// EmptyBrush unless XAML sets a higher value.
        /// </summary>
        public int Threshold { get; set; }
        public int WarningLevel { get; set; }
        public int CriticalLevel { get; set; }

        public Brush NormalBrush { get; set; }
        public Brush WarningBrush { get; set; }
        public Brush CriticalBrush { get; set; }
        public Brush EmptyBrush { get; set; }

        public BatteryChargeToBrushConverter() : base()
        {
            // With these defaults, 60 and above is normal, 40 to 59 warning, 1 to 39 critical, and
            // 0 or below empty. Example: 59 is not greater than 59 but is greater than 39, so it
            // gets WarningBrush.
            WarningLevel = 59;
            CriticalLevel = 39;
            // Resource lookups run in the constructor, so Application.Current must exist with
            // these keys loaded before XAML creates the converter. A resource of another type
            // leaves the brush null.
            NormalBrush = Application.Current.FindResource("BrushDarkGreen") as SolidColorBrush;
            WarningBrush = Application.Current.FindResource("BrushYellow") as SolidColorBrush;
            CriticalBrush = Application.Current.FindResource("BrushRed") as SolidColorBrush;
            EmptyBrush = Application.Current.FindResource("BrushBlue") as SolidColorBrush;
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
                if (level > Threshold)
                {
                    if (level > WarningLevel)
                    {
                        content = NormalBrush;
                    }
                    else if (level > CriticalLevel)
                    {
                        content = WarningBrush;
                    }
                    else
                    {
                        content = CriticalBrush;
                    }
                }
                else
                {
                    content = EmptyBrush;
                }
            }
            catch (Exception )
            {
                // A value that is not a boxed int also shows the empty brush.
                content = EmptyBrush;
            }

            return content;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
