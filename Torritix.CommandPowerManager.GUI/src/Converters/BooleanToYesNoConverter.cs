/*
 * Shows a boolean as the localized yes or no text, treating null or values that are not bools as
 * no.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Torritix.CommandPowerManager.GUI.Converters
{    
    [ValueConversion(typeof(bool), typeof(string))]
    public class BooleanToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object returnText;
            try
            {
                bool? boolValue = value as bool?;
                string converterResult = "localNo";
                if (boolValue == true)
                {
                    converterResult = "localYes";
                }
                // If the resource is missing, the exception is caught and an empty string is shown
                // instead.
                returnText = App.Current.FindResource(converterResult); 
            }
            catch
            {
                returnText = string.Empty;
            }
            return returnText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object yesString = App.Current.FindResource("localYes");
            // Converting back compares the text with the current yes resource, so anything other
            // than that exact string, including the no text, gives false. A null value throws here
            // because nothing catches it.
            return value.ToString() == yesString.ToString();
        }
    }
}
