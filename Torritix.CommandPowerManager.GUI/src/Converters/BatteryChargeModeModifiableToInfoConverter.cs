/*
 * Maps a BatteryChargeModeModifyFlag bound value to a localized explanation string looked up in
 * the application resources. A modifiable charge mode shows no text, and each restricted state
 * shows the text for its reason. Only the one-way Convert is usable, since ConvertBack throws
 * NotSupportedException.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(BatteryChargeModeModifyFlag), typeof(string))]
    public class BatteryChargeModeModifiableToInfoConverter : IValueConverter
    {
        /// <summary>
        /// Unboxes the bound value and picks one resource key per flag, and any flag outside the
        /// listed cases falls to the unknown-value text. The lookup uses "as string", so a resource
        /// that exists but is not a string yields null rather than text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string content = string.Empty;

            // A null value, a value of another type, or a missing resource key throws here and is
            // caught below, which leaves the empty string as the result.
            try
            {
                BatteryChargeModeModifyFlag modifiable = (BatteryChargeModeModifyFlag)value;

                switch (modifiable)
                {
                    case BatteryChargeModeModifyFlag.Modifiable:
                        // Modifiable needs no explanation, so the bound text stays empty.
                        content = string.Empty;
                        break;
                    case BatteryChargeModeModifyFlag.NotSupported:
                        content = Application.Current.FindResource("localChargeModeInfoNotSupported") as string;
                        break;
                    case BatteryChargeModeModifyFlag.WarrantyBattery:
                        content = Application.Current.FindResource("localChargeModeInfoWarrantyBattery") as string;
                        break;
                    case BatteryChargeModeModifyFlag.RestrictiveByPolicy:
                        content = Application.Current.FindResource("localChargeModeInfoPolicy") as string;
                        break;
                    case BatteryChargeModeModifyFlag.ChargeAdvanced:
                        content = Application.Current.FindResource("localChargeAdvancedInfo") as string;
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
