/*
 * One day of the advanced charge schedule as the programs show it: whether the day is used, and
 * the start and the end of its working day as times of today. The BIOS keeps a day as a beginning
 * of day and a work period, both in 15-minute packed times (TimeSetting); the work period is a
 * duration (see DA_CALL_ADVANCED_CHARGE_CONFIGURATION), so the end of day is the start plus the
 * work period, past midnight when it runs over. A day whose two bytes are zero is not used; such a
 * day shows the default working day, so that switching it on gives a real period to save.
 */
using System;
using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Advanced charge setting of one day of the week
    /// </summary>
    public class AdvancedChargeSetting
    {
        #region Constants

        private const int MINUTES_PER_HOUR = 60;
        private const int MINUTES_PER_DAY = 24 * MINUTES_PER_HOUR;
        private const int DEFAULT_START_OF_DAY_HOUR = 8;
        private const int DEFAULT_END_OF_DAY_HOUR = 17;

        #endregion

        #region Fields

        private readonly DayOfWeek _day;

        #endregion

        #region Constructors

        /// <summary>
        /// A day that is not used, showing the default working day
        /// </summary>
        /// <param name="day">Day of the week</param>
        internal AdvancedChargeSetting(DayOfWeek day)
            : this(day, new TimeSetting(DEFAULT_START_OF_DAY_HOUR, 0), new TimeSetting(DEFAULT_END_OF_DAY_HOUR, 0))
        {
            IsEnabled = false;
        }

        /// <summary>
        /// A day that is used
        /// </summary>
        /// <param name="day">Day of the week</param>
        /// <param name="startOfDay">Start of the working day</param>
        /// <param name="endOfDay">End of the working day</param>
        internal AdvancedChargeSetting(DayOfWeek day, TimeSetting startOfDay, TimeSetting endOfDay)
        {
            _day = day;
            IsEnabled = true;
            StartOfDayTime = ToTime(startOfDay);
            EndOfDayTime = ToTime(endOfDay);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Day of the week of this setting
        /// </summary>
        public DayOfWeek Day
        {
            get
            {
                return _day;
            }
        }

        /// <summary>
        /// True when advanced charge uses this day
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Start of the working day (today's date, time in 15-minute steps)
        /// </summary>
        public DateTime StartOfDayTime { get; set; }

        /// <summary>
        /// End of the working day (today's date, time in 15-minute steps)
        /// </summary>
        public DateTime EndOfDayTime { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The setting of one day of the BIOS schedule
        /// </summary>
        /// <param name="daily">Day of the BIOS schedule</param>
        /// <returns>The setting</returns>
        internal static AdvancedChargeSetting FromDailySettings(AdvancedChargeModeDailySettings daily)
        {
            if (daily.BeginningOfDay.ToByte() == 0 && daily.WorkPeriod.ToByte() == 0)
            {
                return new AdvancedChargeSetting(daily.DayOfWeek);
            }
            int end = (ToMinutes(daily.BeginningOfDay) + ToMinutes(daily.WorkPeriod)) % MINUTES_PER_DAY;
            return new AdvancedChargeSetting(daily.DayOfWeek, daily.BeginningOfDay, new TimeSetting(end / MINUTES_PER_HOUR, end % MINUTES_PER_HOUR));
        }

        /// <summary>
        /// Writes this setting into its day of a BIOS schedule
        /// </summary>
        /// <param name="daily">Day of the BIOS schedule</param>
        internal void CopyTo(AdvancedChargeModeDailySettings daily)
        {
            if (IsEnabled == false)
            {
                daily.BeginningOfDay = new TimeSetting();
                daily.WorkPeriod = new TimeSetting();
                return;
            }
            TimeSetting start = new TimeSetting(StartOfDayTime.Hour, StartOfDayTime.Minute);
            TimeSetting end = new TimeSetting(EndOfDayTime.Hour, EndOfDayTime.Minute);
            int period = (ToMinutes(end) - ToMinutes(start) + MINUTES_PER_DAY) % MINUTES_PER_DAY;
            daily.BeginningOfDay = start;
            daily.WorkPeriod = new TimeSetting(period / MINUTES_PER_HOUR, period % MINUTES_PER_HOUR);
        }

        private static int ToMinutes(TimeSetting time)
        {
            return time.Hours * MINUTES_PER_HOUR + time.Minutes;
        }

        private static DateTime ToTime(TimeSetting time)
        {
            return DateTime.Today.AddHours(time.Hours).AddMinutes(time.Minutes);
        }

        #endregion
    }
}
