/*
 * Translates a PowerChargerState from the view models into a localized description of the power
 * source and charging state. The three named states each have their own text, other values get the
 * unknown text, and a cast or lookup failure leaves an empty string. Binding back to the source is
 * not supported, because ConvertBack throws.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(PowerChargerState), typeof(string))]
    public class PowerChargerStateToInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string content = string.Empty;

            try
            {
                // The direct cast throws for null or another type, and the catch below then leaves
                // the initial empty string as the result.
                PowerChargerState powerState = (PowerChargerState)value;

                switch (powerState)
                {
                    case PowerChargerState.ACPowerCharging:
                        // "as string" makes a resource that is not a string come out as null
                        // rather than throwing.
                        content = Application.Current.FindResource("localPowerStateACPowerCharging") as string;
                        break;
                    case PowerChargerState.ACPowerNotCharging:
                        content = Application.Current.FindResource("localPowerStateACPowerNotCharging") as string;
                        break;
                    case PowerChargerState.BatteryPower:
                        content = Application.Current.FindResource("localPowerStateBatteryPower") as string;
                        break;
                    default:
                        content = Application.Current.FindResource("localValueUnknown") as string;
                        break;
                }
            }
            catch (Exception )
            {
                // do nothing, 
            }

            return content;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
