using System;
using System.Windows.Data;
using System.Globalization;
using Torritix.CommandPowerManager.GUI.Utility;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Converts value from Angle to Time and vice-versa 
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(Double))]
    public class DateTimeToAngleConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a DateTime to angle 
        /// </summary>
        /// <param name="value">DateTime object version of time</param>
        /// <param name="targetType">target Angle - double</param>
        /// <param name="parameter">Additional parameters</param>
        /// <param name="culture">current culture</param>
        /// <returns>Double value corresposing to angle</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double degreesFromTime = 0.0;
            try
            {
                degreesFromTime = Time.AngleFromTime((DateTime)value, AngleUnits.Degrees);
            }
            catch (Exception)
            {
            }
            return degreesFromTime;
        }
        /// <summary>
        /// Convert Angle to time
        /// </summary>
        /// <param name="value">Double value for angle</param>
        /// <param name="targetType">Target time - DateTime</param>
        /// <param name="parameter">Additional parameters</param>
        /// <param name="culture">culture information</param>
        /// <returns>DateTime corresponding to angle value</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            DateTime timeFromAngle = DateTime.Now;
            try
            {
                timeFromAngle = Time.TimeFromAngle((double)value, AngleUnits.Degrees);
            }
            catch (Exception)
            {
            }

            return timeFromAngle;
        }

        #endregion

    }
}
