using System;
using System.Globalization;
using System.Windows.Data;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Converts a double value in to time string like x:xx [where x is hrs and xx is minutes]
    /// </summary>
    [ValueConversion(typeof(Double), typeof(String))]
    public class DoubleValueToTimeStringConverter : IValueConverter
    {
        #region IValueConverter Members
    
        /// <summary>
        /// Converts number of minutes ( double value) to time ( xx:yy )
        /// </summary>
        /// <param name="value">Number of minutes</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>casted double value to string</returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string retValue = string.Empty;
            try
            {
                double minutes = (double)value;
                DateTime midnight = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0,0,0,DateTimeKind.Local);
                retValue = midnight.AddMinutes(minutes).ToShortTimeString();
            }
            catch (Exception)
            {
            }
            return retValue;
        }

        /// <summary>
        /// Converts time value ( xx:yy) to no of minutes as double
        /// </summary>
        /// <param name="value">time value in string ( xx:yy)</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>number of miniutes</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            double retValue = 0.0;
            try
            {

                string timeValue = (string)value;
                if (!string.IsNullOrEmpty(timeValue))
                {
                    DateTime time = DateTime.Parse(timeValue);
                    retValue = time.Hour * 60 + time.Minute;
                }
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
            return retValue;
        }
        #endregion
    }
}
