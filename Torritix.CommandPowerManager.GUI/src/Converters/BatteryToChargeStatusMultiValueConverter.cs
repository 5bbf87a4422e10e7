/*
 * Composes a battery's status line from five bound values: health state at index 0, charge percent
 * at 1, a flag read as state at 2, an AC-connected flag at 3 and manufacturer type at 4. Unknown
 * and not-present health short-circuit to fixed texts. Otherwise the charge is followed by an
 * available, available-and-charging or remaining phrase chosen from the AC and state flags. A
 * missing input or a failing cast leaves an empty string.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    public class BatteryToChargeStatusMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string content = string.Empty;

            try
            {
                // Only health and manufacturer are required up front, and indices 1 to 3 are
                // checked for null later, only on the path that uses them. Those three are not
                // compared with DependencyProperty.UnsetValue, so an unset value there fails its
                // cast and the catch returns empty text.
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue && values[4] != null && values[4] != DependencyProperty.UnsetValue)
                {
                    // Direct casts, unlike "as", throw on a wrong type and send control to the
                    // catch.
                    BatteryHealthState health = (BatteryHealthState)values[0];
                    BatteryManufacturerType manufacturer = (BatteryManufacturerType)values[4];

                    if(health == BatteryHealthState.Unknown)
                    {
                        if(manufacturer == BatteryManufacturerType.NonTorritix)
                        {
                            // string.Format with "{0}" turns the resource object into text through
                            // its ToString, so a resource that is not a string still produces a
                            // string rather than null.
                            content = string.Format("{0}", Application.Current.FindResource("localValueNotAvailable"));
                        }
                        else
                        {
                            content = string.Format("{0}", Application.Current.FindResource("localValueUnknown"));
                        }

                    }
                    else if(health == BatteryHealthState.NotPresent)
                    {
                        content = string.Format("{0}", Application.Current.FindResource("localBatteryNotPresent"));
                    }
                    else if (values[1] != null && values[2] != null && values[3] != null)
                    {
                        int charge = (int)values[1];
                        bool state = (bool)values[2];
                        bool isACConnected = (bool)values[3];

                        // Example: charge 80 with AC connected and state true gives "80% "
                        // followed by the available-and-charging text. With AC disconnected the
                        // state flag is ignored and the remaining text is used.
                        if (isACConnected)
                        {
                            if (state)
                            {
                                content = string.Format("{0}% {1}", charge, Application.Current.FindResource("localAvailableAndCharging"));
                            }
                            else
                            {
                                content = string.Format("{0}% {1}", charge, Application.Current.FindResource("localAvailable"));
                            }
                        }
                        else
                        {
                            content = string.Format("{0}% {1}", charge, Application.Current.FindResource("localRemaining"));
                        }
                    }
                }
            }
            catch (Exception )
            {
                // do nothing, 
            }

            return content;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
