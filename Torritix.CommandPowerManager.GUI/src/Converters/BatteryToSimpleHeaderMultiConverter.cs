/*
 * Builds the header text for a battery from three bound values (its health state, its index and
 * its manufacturer type), using localized strings looked up as application resources. values[0] is
 * cast to BatteryHealthState, values[1] to int and values[2] to BatteryManufacturerType. Any
 * exception while doing this leaves the result as an empty string.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Windows;
using System.Windows.Data;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    public class BatteryToSimpleHeaderMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string headerString = string.Empty;

            try
            {
                // values[1] is checked only for null, so an unset index makes the int cast throw
                // and the catch returns the empty string. An array with fewer than three values
                // also ends up there.
                if ((values[0] != null && values[0] != DependencyProperty.UnsetValue) &&
                    (values[1] != null) &&
                    (values[2] != null && values[2] != DependencyProperty.UnsetValue))
                {
                    BatteryHealthState batteryHealth = (BatteryHealthState)values[0];
                    int index = (int)values[1];
                    BatteryManufacturerType manufacturerValue = (BatteryManufacturerType)values[2];

                    // The manufacturer check comes first, so a non-Torritix battery shows that
                    // text even when it is not present. Example: index 2, NotPresent and a
                    // manufacturer other than NonTorritix give the localBattery text, then " 2 -
                    // ", then the localBatteryNotPresent text.
                    if (manufacturerValue == BatteryManufacturerType.NonTorritix)
                    {
                        headerString = string.Format("{0} {1} - {2}", Application.Current.FindResource("localBattery"), index, Application.Current.FindResource("localCurrentNonTorritixBattery"));
                    }
                    else if (batteryHealth == BatteryHealthState.NotPresent)
                    {
                        headerString = string.Format("{0} {1} - {2}", Application.Current.FindResource("localBattery"), index, Application.Current.FindResource("localBatteryNotPresent"));
                    }
                    else
                    {
                        headerString = string.Format("{0} {1}", Application.Current.FindResource("localBattery"), index);
                    }
                }
            }
            catch (Exception)
            {
            }

            return headerString;
        }

        /// <summary>
        /// Only one-way conversion is supported; any attempt to convert back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
