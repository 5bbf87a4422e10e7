/*
 * One day of the peak shift schedule as the programs show it. From OnBatteryTime the system runs on
 * its battery; from OnPowerNoChargeTime it runs on AC without charging; from OnPowerWithChargeTime
 * it runs on AC and charges again. The BIOS keeps a day as a start, an end and a charge time
 * (PeakShiftDailySettings). When the AC-without-charging window is off the end equals the charge
 * time, and the setting then shows the window's default start, a quarter hour after the battery
 * start. A day whose three bytes are zero is not used; such a day shows a default peak, so that
 * switching it on gives a real window to save.
 */
using System;
using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Peak shift setting of one day of the week
    /// </summary>
    public class PeakShiftSetting
    {
        #region Constants

        private const int TIME_INTERVAL = 15;
        private const int DEFAULT_ON_BATTERY_HOUR = 12;
        private const int DEFAULT_ON_POWER_WITH_CHARGE_HOUR = 17;

        #endregion

        #region Fields

        private readonly DayOfWeek _day;

        #endregion

        #region Constructors

        /// <summary>
        /// A day that is not used, showing the default peak
        /// </summary>
        /// <param name="day">Day of the week</param>
        internal PeakShiftSetting(DayOfWeek day)
            : this(day, new TimeSetting(DEFAULT_ON_BATTERY_HOUR, 0), new TimeSetting(DEFAULT_ON_POWER_WITH_CHARGE_HOUR, 0), new TimeSetting(DEFAULT_ON_POWER_WITH_CHARGE_HOUR, 0))
        {
            IsEnabled = false;
        }

        /// <summary>
        /// A day that is used; the AC-without-charging window is on when its start differs from the charge start
        /// </summary>
        /// <param name="day">Day of the week</param>
        /// <param name="onBattery">Start on battery</param>
        /// <param name="onPowerNoCharge">Start on AC without charging</param>
        /// <param name="onPowerWithCharge">Start on AC with charging</param>
        internal PeakShiftSetting(DayOfWeek day, TimeSetting onBattery, TimeSetting onPowerNoCharge, TimeSetting onPowerWithCharge)
        {
            _day = day;
            IsEnabled = true;
            IsPowerNoChargeEnabled = onPowerNoCharge.ToByte() != onPowerWithCharge.ToByte();
            OnBatteryTime = ToTime(onBattery);
            OnPowerWithChargeTime = ToTime(onPowerWithCharge);
            OnPowerNoChargeTime = IsPowerNoChargeEnabled ? ToTime(onPowerNoCharge) : DateTime.Today.Add(TimeSpan.FromMinutes(
                (OnBatteryTime.TimeOfDay.TotalMinutes + TIME_INTERVAL) % TimeSpan.FromDays(1).TotalMinutes));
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
        /// True when peak shift uses this day
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// True when the day has a window on AC without charging between the battery and the charging windows
        /// </summary>
        public bool IsPowerNoChargeEnabled { get; set; }

        /// <summary>
        /// Start of the battery window (today's date, time in 15-minute steps)
        /// </summary>
        public DateTime OnBatteryTime { get; set; }

        /// <summary>
        /// Start of the window on AC without charging (today's date, time in 15-minute steps)
        /// </summary>
        public DateTime OnPowerNoChargeTime { get; set; }

        /// <summary>
        /// Start of charging again (today's date, time in 15-minute steps)
        /// </summary>
        public DateTime OnPowerWithChargeTime { get; set; }

        /// <summary>
        /// Start of the window on AC without charging as it takes effect: the charge start when the window is off
        /// </summary>
        internal DateTime EffectiveOnPowerNoChargeTime
        {
            get
            {
                return IsPowerNoChargeEnabled ? OnPowerNoChargeTime : OnPowerWithChargeTime;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The setting of one day of the BIOS schedule
        /// </summary>
        /// <param name="daily">Day of the BIOS schedule</param>
        /// <returns>The setting</returns>
        internal static PeakShiftSetting FromDailySettings(PeakShiftDailySettings daily)
        {
            if (daily.StartTime.ToByte() == 0 && daily.EndTime.ToByte() == 0 && daily.ChargeTime.ToByte() == 0)
            {
                return new PeakShiftSetting(daily.DayOfWeek);
            }
            return new PeakShiftSetting(daily.DayOfWeek, daily.StartTime, daily.EndTime, daily.ChargeTime);
        }

        /// <summary>
        /// Writes this setting into its day of a BIOS schedule
        /// </summary>
        /// <param name="daily">Day of the BIOS schedule</param>
        internal void CopyTo(PeakShiftDailySettings daily)
        {
            if (IsEnabled == false)
            {
                daily.StartTime = new TimeSetting();
                daily.EndTime = new TimeSetting();
                daily.ChargeTime = new TimeSetting();
                return;
            }
            daily.StartTime = new TimeSetting(OnBatteryTime.Hour, OnBatteryTime.Minute);
            daily.EndTime = new TimeSetting(EffectiveOnPowerNoChargeTime.Hour, EffectiveOnPowerNoChargeTime.Minute);
            daily.ChargeTime = new TimeSetting(OnPowerWithChargeTime.Hour, OnPowerWithChargeTime.Minute);
        }

        private static DateTime ToTime(TimeSetting time)
        {
            return DateTime.Today.AddHours(time.Hours).AddMinutes(time.Minutes);
        }

        #endregion
    }
}
