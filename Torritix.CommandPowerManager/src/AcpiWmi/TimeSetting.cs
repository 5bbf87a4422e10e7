using System;
using System.Text.RegularExpressions;

namespace Torritix.CommandPowerManager.AcpiWmi
{
    /// <summary>
    /// Utility class for converting between two formats of 24-hour time:
    /// 1) byte "packed time" format used in some WMI API calls
    /// 2) human-readable hours and minutes
    /// "Packed time" - one byte, so bits: F HHHHH MM where:
    ///     F - unused
    ///     HHHHH - 5-bit hour field
    ///     MM - minute field, 15-minute increments
    /// </summary>
    public class TimeSetting
    {
        /// <summary>
        /// Divisors for packed time format
        /// </summary>
        const int MINUTE_INCREMENTS = 15;
        const int MINUTES_PER_HOUR  = 60;
        /// <summary>
        /// Bit masks for packed time format
        /// </summary>
        const int MINUTE_BITMASK = 0x03;
        const int HOUR_BITMASK = 0x1F;
        const int HOUR_BIT_SHIFT = 2;

        const int HOURS_PER_DAY  = 24;

        public int Hours;
        public int Minutes;

        public TimeSetting()
        {
            Hours = 0;
            Minutes = 0;
        }

        public TimeSetting(byte value)
        {
            Minutes = (value & MINUTE_BITMASK) * MINUTE_INCREMENTS;
            Hours = ((value >> HOUR_BIT_SHIFT) & HOUR_BITMASK);
        }

        public TimeSetting (int hours, int minutes)
        {
            Minutes = (Math.Abs(minutes) % MINUTES_PER_HOUR / MINUTE_INCREMENTS) * MINUTE_INCREMENTS;
            Hours = Math.Abs(hours) % HOURS_PER_DAY;
        }
        /// <summary>
        /// Implicit conversion operator
        /// </summary>
        public static implicit operator TimeSetting(byte value)
        {
            return new TimeSetting(value);
        }
        /// <summary>
        /// "HH:MM" format
        /// </summary>
        public static implicit operator TimeSetting(string value)
        {
            // default the time to midnight
            int hours = 0;
            int minutes = 0;
            // Check if a valid standard format string "HH:MM", ignoring leading zero for hours
            Match m = Regex.Match(value, @"^(\d{1,2}):(\d{2})$");
            if (m.Success)
            {
                hours = Int32.Parse(m.Groups[1].Value);
                minutes = Int32.Parse(m.Groups[2].Value);
            }
            return new TimeSetting(hours, minutes);
        }
        /// <summary>
        /// "HH:MM" format
        /// </summary>
        public override string ToString()
        {
            return Hours.ToString("D2") + ":" + Minutes.ToString("D2");
        }
        /// <summary>
        /// one-byte packed time format
        /// </summary>
        public byte ToByte()
        {
            int h = (Hours % HOURS_PER_DAY) << HOUR_BIT_SHIFT;
            int m = Minutes % MINUTES_PER_HOUR / MINUTE_INCREMENTS;
            return (byte)(h + m);
        }
    }
}
