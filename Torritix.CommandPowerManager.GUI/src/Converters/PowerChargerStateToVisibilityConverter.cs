/*
 * Compares the bound PowerChargerState with the State property and returns StateTrueVisibility on
 * a match and StateFalseVisibility otherwise. By default the element is collapsed while charging
 * on AC power and visible in every other state. XAML can set all three properties inline because
 * ProvideValue returns this instance.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(PowerChargerState), typeof(Visibility))]
    public class PowerChargerStateToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public PowerChargerState State { get; set; }
        public Visibility StateTrueVisibility { get; set; }
        public Visibility StateFalseVisibility { get; set; }

        public PowerChargerStateToVisibilityConverter() : base()
        {
            StateTrueVisibility = Visibility.Collapsed;
            StateFalseVisibility = Visibility.Visible;
            State = PowerChargerState.ACPowerCharging;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The return sits inside the try, so only a failed cast, for example of null or of
                // another type, reaches the code after the catch.
                PowerChargerState chargingState = (PowerChargerState)value;
                bool compare = chargingState == State;
                return compare ? StateTrueVisibility : StateFalseVisibility;
            }
            catch (Exception )
            {
                // do nothing, 
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
