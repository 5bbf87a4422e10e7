using System;
using System.Windows.Data;
using System.Globalization;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    /// <summary>
    /// Date and Time type to String Converter
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeToTimeStringConverter : IValueConverter
    {
        /// <summary>
        /// 'Short' format time string 
        /// </summary>
        /// <param name="value">DateTime variable</param>
        /// <param name="targetType">target string</param>
        /// <param name="parameter">Additional Parameters</param>
        /// <param name="culture">Culture based on current settings</param>
        /// <returns>Formatted Time Representation String</returns>
        //Returns time from the DateTime object to a short string.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string timeRepresentation = string.Empty;
            try
            {
                timeRepresentation = ((DateTime)value).ToShortTimeString();
            }
            catch (Exception)
            {
            }
            return timeRepresentation;
        }

        /// <summary>
        /// Converts string time representation to DateTime object
        /// </summary>
        /// <param name="value">String time representation to convert</param>
        /// <param name="targetType">DateTime type object</param>
        /// <param name="parameter">Additional parameters</param>
        /// <param name="culture">Culture based on the current language</param>
        /// <returns>Date time</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime retDate = DateTime.MinValue;
            try
            {
                string timeRepresentation = (string)value;

                if (!System.DateTime.TryParseExact(timeRepresentation.Trim(), culture.DateTimeFormat.ShortTimePattern,
                                                          culture, DateTimeStyles.None, out retDate))
                {
                    if (!string.IsNullOrEmpty(timeRepresentation))
                    {
                        int hours = 0;
                        int mins = 0;

                        bool isPM = false;
                        bool isAM = false;

                        // if not in Time format then a number will be given which has to be converted to time
                        if (!timeRepresentation.Contains(culture.DateTimeFormat.TimeSeparator))
                        {
                            hours = int.Parse(timeRepresentation);
                        }
                        else
                        {
                            // need to make sure what am and pm designations are set for culture as not all cultures have
                            // it so it can be empty and cause exceptions, so we will check if it contains it first
                            if (culture.DateTimeFormat.PMDesignator.Length > 0 && timeRepresentation.ToUpper().Contains(culture.DateTimeFormat.PMDesignator.ToUpper()))
                            {
                                isPM = true;
                            }
                            else if (culture.DateTimeFormat.AMDesignator.Length > 0 && timeRepresentation.ToUpper().Contains(culture.DateTimeFormat.AMDesignator.ToUpper()))
                            {
                                isAM = true;
                            }

                            // some nations will not use the format of 12-hr clock with designation so we need to enter the case where it is 
                            // not even present
                            if (culture.DateTimeFormat.PMDesignator.Length > 0)
                            {
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.PMDesignator, string.Empty);
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.PMDesignator.ToUpper(), string.Empty);
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.PMDesignator.ToLower(), string.Empty);
                            }
                            if (culture.DateTimeFormat.AMDesignator.Length > 0)
                            {
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.AMDesignator , string.Empty);
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.AMDesignator.ToUpper(), string.Empty);
                                timeRepresentation = timeRepresentation.Replace(culture.DateTimeFormat.AMDesignator.ToLower(), string.Empty);
                            }
                                                        
                            string[] timeSpliter = { culture.DateTimeFormat.TimeSeparator, " " };
                            string[] times = timeRepresentation.Split(timeSpliter, StringSplitOptions.RemoveEmptyEntries);
                            int numTimes = times.Length;
                            if (numTimes == 1)
                            {
                                hours = int.Parse(times[0]);
                            }
                            else
                            {
                                hours = int.Parse(times[0]);
                                mins = int.Parse(times[1]);
                            }
                        }
                        if (isPM)
                        {
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours % 12 + 12, mins, 0, 0, DateTimeKind.Local);
                        }
                        else
                        {
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, isAM ? hours % 12 : hours, mins, 0, 0, DateTimeKind.Local);
                        }
                    }
                }
                {
                    switch (retDate.Minute)
                    {
                        case int minutes when minutes < 8:
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, retDate.Hour, 0, 0, 0, DateTimeKind.Local);
                            break;
                        case int minutes when minutes < 23:
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, retDate.Hour, 15, 0, 0, DateTimeKind.Local);
                            break;
                        case int minutes when minutes < 38:
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, retDate.Hour, 30, 0, 0, DateTimeKind.Local);
                            break;
                        case int minutes when minutes < 53:
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, retDate.Hour, 45, 0, 0, DateTimeKind.Local);
                            break;
                        default:
                            retDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, (retDate.Hour + 1) % 24, 0, 0, 0, DateTimeKind.Local);
                            break;

                    }                    
                }
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
            return retDate;
        }
    }
}
