/*
 * Builds the localized charge-mode label from two bound values, with values[0] expected to be a
 * BatteryChargeMode and values[1] a BatteryManufacturerType. A battery of the NonTorritix
 * manufacturer type gets the not-available text whatever its mode, and any other manufacturer gets
 * the text for its mode. The result stays empty while either input is null or
 * DependencyProperty.UnsetValue, which a MultiBinding passes before its sources resolve.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(BatteryChargeMode), typeof(string))]
    public class BatteryChargeModeToTextMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Indexes values[0] and values[1] directly, so a binding with fewer than two sources
        /// throws IndexOutOfRangeException. The catch absorbs it and the result is an empty string.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string chargeText = string.Empty;

            try
            {
                // Both inputs must be present and set; otherwise no resource is looked up and the
                // label stays empty.
                if(values[0] != null && values[0] != DependencyProperty.UnsetValue && values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    // The "as" casts give null rather than throwing when a value has another type,
                    // so a first value that is not a mode goes to the unknown text below instead
                    // of to the catch.
                    BatteryChargeMode? chargeMode = values[0] as BatteryChargeMode?;
                    BatteryManufacturerType? manufacturerType = values[1] as BatteryManufacturerType?;

                    if(chargeMode.HasValue)
                    {
                        // A null manufacturer, which comes from a value of another type, compares
                        // unequal to NonTorritix and so falls through to the mode switch.
                        if(manufacturerType == BatteryManufacturerType.NonTorritix)
                        {
                            chargeText = Application.Current.FindResource("localValueNotAvailable") as string;
                        }
                        else
                        {
                            switch (chargeMode.Value)
                            {
                                case BatteryChargeMode.Adaptive:                                    
                                    chargeText = Application.Current.FindResource("localChargeAdaptive") as string;
                                    break;
                                case BatteryChargeMode.Standard:
                                    chargeText = Application.Current.FindResource("localChargeStandard") as string;
                                    break;
                                case BatteryChargeMode.PrimarilyAC:
                                    chargeText = Application.Current.FindResource("localChargePrimarilyAC") as string;
                                    break;
                                case BatteryChargeMode.ExpressCharge:
                                    chargeText = Application.Current.FindResource("localChargeExpress") as string;
                                    break;
                                case BatteryChargeMode.Custom:
                                    chargeText = Application.Current.FindResource("localChargeCustom") as string;
                                    break;
                                case BatteryChargeMode.Warranty:
                                    chargeText = Application.Current.FindResource("localChargeWarranty") as string;
                                    break;
                                case BatteryChargeMode.ChargeAdvance:
                                    chargeText = Application.Current.FindResource("localChargeAdvanced") as string;
                                    break;
                                // A mode value with no listed case shows the unknown text.
                                default:
                                    chargeText = Application.Current.FindResource("localValueUnknown") as string;
                                    break;
                            }
                        }
                        
                    }
                    else
                    {                                                
                        // Reached when values[0] is set but is not a BatteryChargeMode.
                        chargeText = Application.Current.FindResource("localValueUnknown") as string;
                    }
                }
            }
            catch (Exception )
            {
                // do nothing, 
            }

            return chargeText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
