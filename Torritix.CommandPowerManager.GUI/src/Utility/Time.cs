/*
 * Converts between clock times and angles on a 24-hour dial, where one hour is 15 degrees and one
 * minute is a quarter degree, and times come back in quarter-hour steps. Difference turns both
 * times into unit vectors and measures the signed angle between them with WPF's
 * Vector.AngleBetween. It wraps that angle into 0–360 and converts it back to a time. MidPoint
 * halves that angle and steps back from the second time by the result.
 */
using System.Windows;

namespace Torritix.CommandPowerManager.GUI.Utility
{
    /// <summary>
    /// Utility class which handles time calculations and conversions
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// These values equal the signs that CompareTo returns for equal, greater and less.
        /// </summary>
        public static readonly int Equal = 0;
        public static readonly int GreaterThan = 1;
        public static readonly int LessThan = -1;
        /// <summary>
        /// Convert angle to time range
        /// </summary>
        /// <param name="angle">angle</param>
        /// <param name="unit">angle unit</param>
        /// <returns>time</returns>
        public static System.DateTime TimeFromAngle(double angle, AngleUnits unit = AngleUnits.Degrees)
        {
            if (unit == AngleUnits.Radians)
            {
                angle = angle * 180 / System.Math.PI;
            }
            double theAngle = angle;
            // Angles of a full turn or more wrap, so 375 degrees gives the same time as 15.
            theAngle = theAngle % 360;
            int theHours = (int)(theAngle / 15);
            // The remainder within an hour (0 up to 15 degrees) times 0.266667 gives a count of
            // whole quarter hours, 0 to 3, which is then multiplied by 15 minutes. Example: 97.5
            // degrees gives 6 hours and a remainder of 7.5, which becomes 2.0 and so 30 minutes,
            // for 06:30 today.
            int theMinutes = (int)((theAngle % 15) * 0.266667) * 15;
            return System.DateTime.Today.AddHours(theHours).AddMinutes(theMinutes);
        }

        /// <summary>
        /// Convert angle to time range
        /// </summary>
        /// <param name="angle">angle</param>
        /// <param name="unit">angle unit</param>
        /// <returns>time</returns>
        public static System.TimeSpan TimeSpanFromAngle(double angle, AngleUnits unit = AngleUnits.Degrees)
        {
            if (unit == AngleUnits.Radians)
            {
                angle = angle * 180 / System.Math.PI;
            }
            double theAngle = angle;
            theAngle = theAngle % 360;
            int theHours = (int)(theAngle / 15);
            int theMinutes = (int)((theAngle % 15) * 0.266667) * 15;
            // Same arithmetic as TimeFromAngle, returned as a duration without today's date.
            return new System.TimeSpan(theHours, theMinutes, 0);
        }

        /// <summary>
        /// Convert time to angle
        /// </summary>
        /// <param name="time">time</param>
        /// <param name="unit">angle unit</param>
        /// <returns>angle</returns>
        public static double AngleFromTime(System.DateTime time, AngleUnits unit = AngleUnits.Degrees)
        {
            // Each minute adds a quarter degree. Example: 06:30 gives 90 + 7.5 = 97.5 degrees.
            double angle = time.Hour * 15 + (double)time.Minute * 0.25;
            if (unit == AngleUnits.Radians)
            {
                angle = angle * System.Math.PI / 180.0;
            }
            return angle;
        }

        /// <summary>
        /// Convert time to angle
        /// </summary>
        /// <param name="time">time</param>
        /// <param name="unit">angle unit</param>
        /// <returns>angle</returns>
        public static double AngleFromTimeSpan(System.TimeSpan time, AngleUnits unit = AngleUnits.Degrees)
        {
            double angle = time.Hours * 15 + (double)time.Minutes * 0.25;
            if (unit == AngleUnits.Radians)
            {
                angle = angle * System.Math.PI / 180.0;
            }
            return angle;
        }

        /// <summary>
        /// Get time difference of time1 - time2
        /// </summary>
        /// <param name="time1">time</param>
        /// <param name="time2">time which is subtracted</param>
        /// <returns>time difference</returns>
        public static System.TimeSpan Difference(System.DateTime time1, System.DateTime time2)
        {
            //get values as radians from time
            double rad1 = AngleFromTime(time1, AngleUnits.Radians);
            double rad2 = AngleFromTime(time2, AngleUnits.Radians);

            //get vectors
            Vector v1 = new Vector(System.Math.Sin(rad1), System.Math.Cos(rad1));
            // Sine and cosine put midnight at the top of the dial along +Y, with later times
            // turning away from it.
            Vector v2 = new Vector(System.Math.Sin(rad2), System.Math.Cos(rad2));

            //get angle between two vectors, this angle is in degrees and positive in counter-clockwise direction 
            //and negative in clockwise direction
            double angle = Vector.AngleBetween(v2, v1);

            //make angle positive
            if (angle < 0)
            {
                // Wraps the signed angle into 0–360, so TimeFromAngle gets a non-negative angle
                // and the span stays under 24 hours.
                angle += 360;
            }

            //convert degrees to hours and minutes
            System.DateTime resultTime = TimeFromAngle(angle);

            // Only hour and minute are kept, so the quarter-hour rounding of TimeFromAngle carries
            // into the span.
            return new System.TimeSpan(resultTime.Hour, resultTime.Minute, 0);

        }

        /// <summary>
        /// Get midpoint between time1 and time2
        /// </summary>
        public static System.DateTime MidPoint(System.DateTime time1, System.DateTime time2)
        {
            //get time difference
            System.TimeSpan diff = Difference(time1, time2);

            //get time difference as angle
            double angle = AngleFromTimeSpan(diff);

            //get half difference
            System.TimeSpan shiftTime = TimeSpanFromAngle(angle / 2);

            //shift time2 backwards by shift time value
            return time2.Subtract(shiftTime);
        }
    }
}
