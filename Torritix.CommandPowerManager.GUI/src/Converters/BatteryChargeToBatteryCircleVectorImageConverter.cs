/*
 * Picks a filled or an empty circle geometry from the application resources depending on whether
 * the bound integer charge is strictly greater than Level. The level and both resource keys are
 * settable properties, and ProvideValue returns the configured instance, so XAML can use it inline
 * with its own threshold.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Used to set the Battery Circle Icons based on xyz charge level of the battery
    /// </summary>
    [ValueConversion(typeof(int), typeof(Vector))]
    public class BatteryChargeToBatteryCircleVectorImageConverter : MarkupExtension, IValueConverter
    {
        public int Level { get; set; }
        public string LevelTrueVector { get; set; }
        public string LevelFalseVector { get; set; }

        public BatteryChargeToBatteryCircleVectorImageConverter() : base()
        {
            LevelTrueVector = "GeometryBatteryHealthCircleFilled";
            LevelFalseVector = "GeometryBatteryHealthCircleEmpty";
            // With the default Level of 100, a charge of 100 gives the empty circle and only 101
            // or more gives the filled one, because the comparison is strict.
            Level = 100;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Fallback key used when the value is not a boxed int. The unboxing cast throws for
            // null, a long or a double, and then the empty geometry is returned.
            string imageKey = "GeometryBatteryHealthCircleEmpty";

            try
            {
                bool compare = false;
                int charge = (int)value;

                if (charge > Level)
                {
                    compare = true;
                }

                imageKey = compare ? LevelTrueVector : LevelFalseVector;
            }
            catch (Exception )
            {
                // do nothing, 
            }

            // The lookup sits outside the try, so a key in LevelTrueVector or LevelFalseVector
            // that names no resource throws to the caller.
            return Application.Current.FindResource(imageKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
