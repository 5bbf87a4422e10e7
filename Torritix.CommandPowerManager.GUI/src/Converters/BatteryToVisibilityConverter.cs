/*
 * Maps a bound battery view model to Visibility: Visible for any non-null value and Collapsed for
 * null, so a hidden element also gives up its layout space.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// The attribute declares the intended source and target types; Convert itself only tests for
    /// null and never looks at the type.
    /// </summary>
    [ValueConversion(typeof(BatteryViewModel), typeof(Visibility))]
    public class BatteryToVisibilityConverter : IValueConverter
    {
        #region Converter Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// One-way only; ConvertBack throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
