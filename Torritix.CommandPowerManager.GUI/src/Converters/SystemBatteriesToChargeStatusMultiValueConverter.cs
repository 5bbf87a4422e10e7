/*
 * Builds the combined system charge status from four bound values: charge percent at index 0, a
 * flag read as state at 1, the AC-connected flag at 2 and an unavailable flag at 3. An unavailable
 * system shows a fixed text. Otherwise the charge is followed by a plugged-in-and-charging,
 * plugged-in-not-charging or remaining phrase. A null in any slot, or a failing cast, leaves the
 * empty string.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    public class SystemBatteriesToChargeStatusMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string content = string.Empty;

            try
            {
                // All four must be non-null even when only the unavailable flag is used.
                // DependencyProperty.UnsetValue is not checked here, so it fails its cast and
                // lands in the catch.
                if (values[0] != null && values[1] != null && values[2] != null && values[3] != null)
                {
                    bool isUnAvailable = (bool)values[3];
                    if (isUnAvailable)
                    {
                        content = Application.Current.FindResource("localValueUnAvailable") as string;
                    }
                    else
                    {
                        int charge = (int)values[0];
                        bool state = (bool)values[1];
                        bool isAcConnected = (bool)values[2];

                        // Here the state flag chooses plugged-in versus remaining, and the AC flag
                        // only chooses charging versus not charging. Example: 45, true, false
                        // gives "45% " plus the plugged-in-not-charging text.
                        if (state)
                        {
                            if (isAcConnected)
                            {
                                content = string.Format("{0}% {1}", charge, Application.Current.FindResource("localAvailablePluggedInAndCharging"));
                            }
                            else
                            {
                                content = string.Format("{0}% {1}", charge, Application.Current.FindResource("localAvailablePluggedInAndNotCharging"));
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
