using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Converter class to convert Peak shift state to respective text.
    /// </summary>
    [ValueConversion(typeof(PeakShiftState), typeof(string))]
    public class PeakShiftStateToTextConverter : IValueConverter
    {
        #region IValueConverter Implementation

        /// <summary>
        /// Converts peak shift state to respective text.
        /// </summary>
        /// <param name="value">Peak shift state.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">Not Implemented.</param>
        /// <param name="culture">Not Implemented.</param>
        /// <returns>Text corresponding to specified peak shift state.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PeakShiftState? peakState = value as PeakShiftState?;

            string retValue = string.Empty;
            try
            {
                if (peakState.HasValue)
                {
                    PeakShiftState state = peakState.GetValueOrDefault();
                    if (peakState.HasValue)
                    {
                        switch (state)
                    {
                            case PeakShiftState.Undefined:
                            retValue = string.Empty;
                            break;
                            case PeakShiftState.NormalOperation:
                            retValue = Application.Current.FindResource("localMainViewNormalACOperationWithFirstCharCapitalized") as string;
                            break;
                            case PeakShiftState.PeakShiftOnBattery:
                            retValue = Application.Current.FindResource("localOperateOnBattery") as string;
                            break;
                            case PeakShiftState.PeakShiftOnAC:
                            retValue = Application.Current.FindResource("localOperateOnACNoCharge") as string;
                            break;
                            default:
                            retValue = Application.Current.FindResource("localValueUnknown") as string;
                            break;
                        }
                    }
                }
                else
                {
                    retValue = Application.Current.FindResource("localValueUnknown") as string;
                }
            }
            catch
            {
                
            }
            return retValue;
        }

        /// <summary>
        /// Converts text to Peak shift state. (Not Implemented)
        /// </summary>
        /// <param name="value">Text corresponding to peak shift state.</param>
        /// <param name="targetType">The type of the binding source property.</param>
        /// <param name="parameter">Not Implemented.</param>
        /// <param name="culture">Not Implemented.</param>
        /// <returns>Peak shift state corresponding to specified text.</returns>
        // This function is mentioned as converter is obligated to implement this function.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
