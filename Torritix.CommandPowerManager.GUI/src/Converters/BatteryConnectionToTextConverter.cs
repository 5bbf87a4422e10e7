/*
 * Turns a BatteryConnection value into its localized text by choosing a resource key and looking
 * it up once at the end. Unlisted connection values, and values that fail the cast, fall back to
 * the unknown-value key. ConvertBack throws NotSupportedException.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// This converter is used to return the BatteryConnection enum translation text based on the language 
    /// </summary>
    [ValueConversion(typeof(BatteryConnection), typeof(string))]
    public class BatteryConnectionToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This key stands if the cast throws, for instance for null or a value that is not the
            // enum, since the catch leaves it unchanged.
            string resourceKey = "localValueUnknown";

            try
            {
                BatteryConnection batteryConnection = (BatteryConnection)value;

                switch(batteryConnection)
                {
                    case BatteryConnection.Primary:
                        resourceKey = "localConnectionPrimary";
                        break;
                    case BatteryConnection.Slice:
                        resourceKey = "localConnectionSlice";
                        break;
                    case BatteryConnection.ModularBay:
                        resourceKey = "localConnectionModularBay";
                        break;
                    default:
                        resourceKey = "localValueUnknown";
                        break;
                }
               
            }
            catch (Exception )
            {
                // do nothing, 
            }

            // FindResource returns the resource object itself, not necessarily a string, and a
            // missing key throws here because this line is outside the try.
            return Application.Current.FindResource(resourceKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
