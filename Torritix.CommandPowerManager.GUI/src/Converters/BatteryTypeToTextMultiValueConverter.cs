/*
 * Looks up the localized label for a battery type, taking the BatteryType from values[0] and the
 * manufacturer from values[1]. NonTorritix batteries read as not available, and other
 * manufacturers get the text for Standard, Enhanced or ThreeYearWarranty. Anything else reads as
 * unknown, and a single resource lookup at the end returns the resource object.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(BatteryType), typeof(string))]
    public class BatteryTypeToTextMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays the unknown key when an input is null or unset, when values[0] is not a
            // BatteryType, or when the array has fewer than two entries, because each of these
            // skips or aborts the switch.
            string resourceKey = "localValueUnknown";

            try
            {
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue && values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    BatteryType batteryType = (BatteryType)values[0];
                    // The manufacturer uses "as", so a value of another type becomes null and is
                    // treated like a manufacturer other than NonTorritix. The BatteryType uses a
                    // cast that throws into the catch instead.
                    BatteryManufacturerType? batteryManufacturer = values[1] as BatteryManufacturerType?;

                    if(batteryManufacturer == BatteryManufacturerType.NonTorritix)
                    {
                        resourceKey = "localValueNotAvailable";
                    }
                    else
                    {
                        switch (batteryType)
                        {
                            case BatteryType.Standard:
                                resourceKey = "localStandard";
                                break;
                            case BatteryType.Enhanced:
                                resourceKey = "localEnhanced";
                                break;
                            case BatteryType.ThreeYearWarranty:
                                resourceKey = "local3YearWarrantyBattery";
                                break;
                            default:
                                resourceKey = "localValueUnknown";
                                break;
                        }
                    }
                }
            }
            catch (Exception )
            {
                // do nothing, 
            }

            // A missing resource key throws to the binding engine, since this lookup is outside
            // the try.
            return Application.Current.FindResource(resourceKey);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
