using System;
using System.Windows.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Windows;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Converts DayOfWeek enum values to Strings and Vice Versa 
    /// </summary>
    [ValueConversion(typeof(System.DayOfWeek), typeof(String))]
    public class DayOfWeekToStringConverter : IValueConverter
    {
        #region private variable
        private Dictionary<string, System.DayOfWeek> _convertBackLookupTable;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for the DayOfWeekToStringConverter
        /// </summary>
        public DayOfWeekToStringConverter()
        {
            this._convertBackLookupTable = new Dictionary<string, DayOfWeek>();

            // make all our values available from the resource dictionary
            foreach(System.DayOfWeek eachDayOfWeek in Enum.GetValues(typeof(System.DayOfWeek)))
            {
                string dayOfWeekResourceID = string.Format("local{0}", eachDayOfWeek);
                string stringDayOfWeek = Application.Current.FindResource(dayOfWeekResourceID) as String;
                 
                if (!string.IsNullOrEmpty(stringDayOfWeek))
                {
                    this._convertBackLookupTable.Add(stringDayOfWeek, eachDayOfWeek);
                }
            }

        }
        #endregion
        #region IValueConverter
        /// <summary>
        /// Converts DayOfWeek enum values to Strings
        /// DayOfWeek --> String
        /// </summary>
        /// <param name="value">DayofWeek enum value to convert</param>
        /// <param name="targetType">Target type String</param>
        /// <param name="parameter">Additional parameter</param>
        /// <param name="culture">Current culture info</param>
        /// <returns>DayofWeek string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string retValue = string.Empty;

            // Why not use Standard DayOfWeek Enum.ToString() method. ? -
            // .NET provides day of week culture specific format. ( In current context its Gregorian Calendar)
            // If Gregorian calendar is not supported by current culture EALSP-249 [local settings will throw an exception] we will be useing wrong day of week strings.

            try
            {
                System.DayOfWeek dayVal = (System.DayOfWeek)value;
	        retValue = Application.Current.FindResource(string.Format("local{0}", dayVal)) as string;
            }
            catch (Exception)
            {
            }
            return retValue;
        }

        /// <summary>
        /// Converts String to DayOfWeek enum 
        /// String --> DayOfWeek
        /// </summary>
        /// <param name="value">Day of week string</param>
        /// <param name="targetType">target type DayOfWeek enum</param>
        /// <param name="parameter">Additional Parameters</param>
        /// <param name="culture">Culture - current culture </param>
        /// <returns>DayofWeek enum</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DayOfWeek dayOfWeek = DayOfWeek.Monday;

            try
            {
                string dayOfWeekString = (string)value;
                if (!string.IsNullOrEmpty(dayOfWeekString))
                {
                    dayOfWeek = this._convertBackLookupTable[dayOfWeekString];
                }
            }
            catch (Exception)
            {
            }

            return dayOfWeek;
        }
        #endregion
    }
}
