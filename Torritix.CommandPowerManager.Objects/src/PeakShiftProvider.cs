/*
 * Peak shift: a weekly schedule kept by the BIOS that moves the system onto its battery during the
 * day's peak, then onto AC without charging, then back to charging, and the battery level below
 * which the system returns to AC (the restore power threshold). Everything is read with one
 * get-peak-shift call (GetBatteryInfoEx, command 4: enabled flag, threshold and its limits in the
 * header, the schedule in a block after it) and written back whole with one set-peak-shift call
 * (SetBatteryInfoEx, command 1), so each change is a read, a change and a write. The limits of the
 * threshold are the BIOS's, narrowed by the policies PSRestorePowerThresholdLimitMin/Max; a
 * threshold outside them is refused. The policies may also fix the schedule (PS<Day>OnBatteryHour
 * ...), the threshold and the feature (PSFeatureEnablement: 0 on, 1 off, 2 removed). The state of
 * the moment is worked out from today's setting and the clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Peak shift schedule, state and restore power threshold
    /// </summary>
    public class PeakShiftProvider
    {
        #region Constants

        private const uint ARGUMENT_IN_BUFFER = 0x100;
        private const int NO_POLICY = -1;

        private static readonly int HEADER_SIZE = Marshal.SizeOf(typeof(DA_CALL_STANDARD_INTERFACE));
        private static readonly uint CONFIGURATION_SIZE = (uint)Marshal.SizeOf(typeof(DA_CALL_PEAK_SHIFT_CONFIGURATION));

        #endregion

        #region Constructors

        /// <summary>
        /// Provider; programs get it from MainProvider
        /// </summary>
        internal PeakShiftProvider()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Monday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Monday
        {
            get
            {
                return GetSetting(DayOfWeek.Monday);
            }
        }

        /// <summary>
        /// Tuesday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Tuesday
        {
            get
            {
                return GetSetting(DayOfWeek.Tuesday);
            }
        }

        /// <summary>
        /// Wednesday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Wednesday
        {
            get
            {
                return GetSetting(DayOfWeek.Wednesday);
            }
        }

        /// <summary>
        /// Thursday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Thursday
        {
            get
            {
                return GetSetting(DayOfWeek.Thursday);
            }
        }

        /// <summary>
        /// Friday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Friday
        {
            get
            {
                return GetSetting(DayOfWeek.Friday);
            }
        }

        /// <summary>
        /// Saturday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Saturday
        {
            get
            {
                return GetSetting(DayOfWeek.Saturday);
            }
        }

        /// <summary>
        /// Sunday's setting, read from the BIOS
        /// </summary>
        public PeakShiftSetting Sunday
        {
            get
            {
                return GetSetting(DayOfWeek.Sunday);
            }
        }

        /// <summary>
        /// True while the system follows the peak shift schedule (false when the BIOS does not answer); setting it switches peak shift
        /// </summary>
        public bool IsActive
        {
            get
            {
                try
                {
                    return ReadPeakShift().PeakShiftEnabled;
                }
                catch (Exception ex)
                {
                    Logger.TryWriteLogText("Unable to read whether peak shift is on", ex, "OBJ-PS2", EventLogEntryType.Error);
                    return false;
                }
            }
            set
            {
                PeakShift peakShift = ReadPeakShift();
                peakShift.PeakShiftEnabled = value;
                WritePeakShift(peakShift);
            }
        }

        /// <summary>
        /// True when a policy fixes the schedule or switches the feature on or off
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                int enablement = GetPSFeatureEnablementPolicyValue();
                return enablement == (int)Policy.FeatureEnablement.POLICY_ON
                    || enablement == (int)Policy.FeatureEnablement.POLICY_OFF
                    || IsDOWSettingsPolicySet;
            }
        }

        /// <summary>
        /// Battery level (percent) below which the system returns to AC during the peak
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The value is outside RestorePowerThresholdLimitMin..Max</exception>
        public int RestorePowerThreshold
        {
            get
            {
                return ReadPeakShift().BatteryThreshold;
            }
            set
            {
                PeakShift peakShift = ReadPeakShift();
                int minimum = GetLimitMin(peakShift);
                int maximum = GetLimitMax(peakShift);
                if (value < minimum || value > maximum)
                {
                    throw new ArgumentOutOfRangeException("value", value,
                        String.Format("The restore power threshold must be between {0} and {1}", minimum, maximum));
                }
                peakShift.BatteryThreshold = (byte)value;
                WritePeakShift(peakShift);
            }
        }

        /// <summary>
        /// Highest restore power threshold allowed by the BIOS and the policies
        /// </summary>
        public int RestorePowerThresholdLimitMax
        {
            get
            {
                return GetLimitMax(ReadPeakShift());
            }
        }

        /// <summary>
        /// Lowest restore power threshold allowed by the BIOS and the policies
        /// </summary>
        public int RestorePowerThresholdLimitMin
        {
            get
            {
                return GetLimitMin(ReadPeakShift());
            }
        }

        /// <summary>
        /// True when a policy sets the restore power threshold
        /// </summary>
        public bool IsRestorePowerThresholdReadOnly
        {
            get
            {
                return RegistryPath.ReadValue(Policy.PeakShiftRestorePowerThresholdGroup, false)
                    || ReadPolicy(Policy.PeakShift.RestorePowerThreshold) != NO_POLICY;
            }
        }

        /// <summary>
        /// True when a policy sets any day of the schedule
        /// </summary>
        public bool IsDOWSettingsPolicySet
        {
            get
            {
                foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                {
                    foreach (Policy.PeakShiftSetting name in Enum.GetValues(typeof(Policy.PeakShiftSetting)))
                    {
                        if (ReadPolicy(day, name) != NO_POLICY)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tells whether the BIOS serves peak shift
        /// </summary>
        /// <returns>True when the get-peak-shift call succeeds</returns>
        internal static bool IsSupported()
        {
            ErrorEnum result;
            PeakShift peakShift = ReadPeakShift(out result);
            return result == ErrorEnum.NoError && peakShift.Error == ErrorEnum.NoError;
        }

        /// <summary>
        /// Saves days of the schedule; the days not given keep their settings
        /// </summary>
        /// <param name="settings">Settings of the days to change</param>
        public void ChangeSettings(List<PeakShiftSetting> settings)
        {
            PeakShift peakShift = ReadPeakShift();
            foreach (PeakShiftSetting setting in settings)
            {
                setting.CopyTo(peakShift.DailySettings[setting.Day]);
            }
            WritePeakShift(peakShift);
        }

        /// <summary>
        /// The state of peak shift now, from today's setting and the clock
        /// </summary>
        /// <param name="delay">Time until the state may change; TimeSpan.Zero when it will not</param>
        /// <returns>The state</returns>
        public PeakShiftState GetCurrentState(out TimeSpan delay)
        {
            return GetCurrentState(DateTime.Now, out delay);
        }

        /// <summary>
        /// The setting that the policies give a day; a day not used when they give none
        /// </summary>
        /// <param name="day">Day of the week</param>
        /// <returns>The day's setting</returns>
        public PeakShiftSetting GetPolicySetting(DayOfWeek day)
        {
            int onBatteryHour = ReadPolicy(day, Policy.PeakShiftSetting.OnBatteryHour);
            int onPowerWithChargeHour = ReadPolicy(day, Policy.PeakShiftSetting.OnPowerWithChargeHour);
            if (onBatteryHour == NO_POLICY || onPowerWithChargeHour == NO_POLICY)
            {
                return new PeakShiftSetting(day);
            }
            TimeSetting onBattery = new TimeSetting(onBatteryHour, Math.Max(0, ReadPolicy(day, Policy.PeakShiftSetting.OnBatteryMin)));
            TimeSetting onPowerWithCharge = new TimeSetting(onPowerWithChargeHour, Math.Max(0, ReadPolicy(day, Policy.PeakShiftSetting.OnPowerWithChargeMin)));
            int onPowerNoChargeHour = ReadPolicy(day, Policy.PeakShiftSetting.OnPowerNoChargeHour);
            TimeSetting onPowerNoCharge = onPowerNoChargeHour == NO_POLICY ? onPowerWithCharge
                : new TimeSetting(onPowerNoChargeHour, Math.Max(0, ReadPolicy(day, Policy.PeakShiftSetting.OnPowerNoChargeMin)));
            return new PeakShiftSetting(day, onBattery, onPowerNoCharge, onPowerWithCharge);
        }

        /// <summary>
        /// The feature-enablement policy: 0 on, 1 off, 2 removed (also when no policy is set)
        /// </summary>
        /// <returns>The policy value</returns>
        public int GetPSFeatureEnablementPolicyValue()
        {
            return RegistryPath.ReadValue(Policy.PeakShiftValuePath(Policy.PeakShift.FeatureEnablement), (int)Policy.FeatureEnablement.POLICY_REMOVE);
        }

        /// <summary>
        /// The restore power threshold to apply: the policy's value, or the current one when the
        /// policy gives none, kept within RestorePowerThresholdLimitMin..Max
        /// </summary>
        /// <param name="current">Current threshold</param>
        /// <returns>The threshold</returns>
        public int GetRestorePowerThresholdPolicyValue(int current)
        {
            int policy = ReadPolicy(Policy.PeakShift.RestorePowerThreshold);
            PeakShift peakShift = ReadPeakShift();
            return Math.Min(Math.Max(policy == NO_POLICY ? current : policy, GetLimitMin(peakShift)), GetLimitMax(peakShift));
        }

        /// <summary>
        /// The state of peak shift at a moment: on battery from the battery start to the start on AC
        /// without charging, on AC from there to the charge start, normal otherwise; the windows may
        /// run over midnight. The next change is at the nearest of these times, or at midnight when
        /// tomorrow's setting takes over.
        /// </summary>
        /// <param name="now">The moment</param>
        /// <param name="delay">Time until the state may change; TimeSpan.Zero when peak shift is off</param>
        /// <returns>The state</returns>
        internal PeakShiftState GetCurrentState(DateTime now, out TimeSpan delay)
        {
            delay = TimeSpan.Zero;
            PeakShift peakShift;
            try
            {
                peakShift = ReadPeakShift();
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to read the peak shift schedule", ex, "OBJ-PS3", EventLogEntryType.Error);
                return PeakShiftState.Undefined;
            }
            if (peakShift.PeakShiftEnabled == false)
            {
                return PeakShiftState.NormalOperation;
            }

            TimeSpan time = now.TimeOfDay;
            delay = now.Date.AddDays(1) - now;
            PeakShiftSetting today = PeakShiftSetting.FromDailySettings(peakShift.DailySettings[now.DayOfWeek]);
            if (today.IsEnabled == false)
            {
                return PeakShiftState.NormalOperation;
            }

            TimeSpan onBattery = today.OnBatteryTime.TimeOfDay;
            TimeSpan onPowerNoCharge = today.EffectiveOnPowerNoChargeTime.TimeOfDay;
            TimeSpan onPowerWithCharge = today.OnPowerWithChargeTime.TimeOfDay;
            foreach (TimeSpan change in new[] { onBattery, onPowerNoCharge, onPowerWithCharge })
            {
                TimeSpan untilChange = change > time ? change - time : change - time + TimeSpan.FromDays(1);
                if (untilChange < delay)
                {
                    delay = untilChange;
                }
            }

            if (IsWithin(time, onBattery, onPowerNoCharge))
            {
                return PeakShiftState.PeakShiftOnBattery;
            }
            if (IsWithin(time, onPowerNoCharge, onPowerWithCharge))
            {
                return PeakShiftState.PeakShiftOnAC;
            }
            return PeakShiftState.NormalOperation;
        }

        private static bool IsWithin(TimeSpan time, TimeSpan from, TimeSpan to)
        {
            return from <= to ? (time >= from && time < to) : (time >= from || time < to);
        }

        private PeakShiftSetting GetSetting(DayOfWeek day)
        {
            return PeakShiftSetting.FromDailySettings(ReadPeakShift().DailySettings[day]);
        }

        private static int GetLimitMin(PeakShift peakShift)
        {
            return Math.Max(peakShift.LowerThreshold, ReadPolicy(Policy.PeakShift.RestorePowerThresholdLimitMin));
        }

        private static int GetLimitMax(PeakShift peakShift)
        {
            int policy = ReadPolicy(Policy.PeakShift.RestorePowerThresholdLimitMax);
            return policy == NO_POLICY ? peakShift.UpperThreshold : Math.Min(peakShift.UpperThreshold, policy);
        }

        private static int ReadPolicy(Policy.PeakShift name)
        {
            return RegistryPath.ReadValue(Policy.PeakShiftValuePath(name), NO_POLICY);
        }

        private static int ReadPolicy(DayOfWeek day, Policy.PeakShiftSetting name)
        {
            return RegistryPath.ReadValue(Policy.PeakShiftSettingValuePath(day, name), NO_POLICY);
        }

        /// <summary>
        /// The peak shift settings of the BIOS
        /// </summary>
        /// <exception cref="InvalidOperationException">The BIOS did not answer</exception>
        private static PeakShift ReadPeakShift()
        {
            ErrorEnum result;
            PeakShift peakShift = ReadPeakShift(out result);
            if (result != ErrorEnum.NoError || peakShift.Error != ErrorEnum.NoError)
            {
                throw new InvalidOperationException(String.Format("Unable to read the peak shift settings: {0}",
                    result != ErrorEnum.NoError ? result : peakShift.Error));
            }
            return peakShift;
        }

        private static PeakShift ReadPeakShift(out ErrorEnum result)
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.GetBatteryInfoEx);
            ComponentServiceClient.Write(buffer, new DA_CALL_PEAK_SHIFT_GET_HEADER
            {
                Class = MainProvider.BATTERY_CLASS,
                Selector = (ushort)BatteryClassSelectEnum.GetBatteryInfoEx,
                cbArg1 = (uint)BatteryInfoExEnum.PeakShift,
                cbArg2 = (uint)HEADER_SIZE,
                ArgAttrib = ARGUMENT_IN_BUFFER,
                BLength = CONFIGURATION_SIZE
            });
            result = ComponentServiceClient.Execute(ref buffer);
            return new PeakShift(buffer);
        }

        private static void WritePeakShift(PeakShift peakShift)
        {
            try
            {
                byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.SetBatteryInfoEx);
                ComponentServiceClient.Write(buffer, new DA_CALL_PEAK_SHIFT_SET_HEADER
                {
                    Class = MainProvider.BATTERY_CLASS,
                    Selector = (ushort)BatteryClassSelectEnum.SetBatteryInfoEx,
                    cbArg1 = (uint)BatteryChargeSettingEnum.PeakShift,
                    Enable = (byte)(peakShift.PeakShiftEnabled ? 1 : 0),
                    NewThreshold = peakShift.BatteryThreshold,
                    BufferLocation = (uint)HEADER_SIZE,
                    ArgAttrib = ARGUMENT_IN_BUFFER,
                    BLength = CONFIGURATION_SIZE
                });
                ComponentServiceClient.Write(buffer, peakShift.ToStruct(), HEADER_SIZE);
                ComponentServiceClient.ExecuteOrThrow(ref buffer);
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to save the peak shift settings", ex, "OBJ-PS1", EventLogEntryType.Error);
                throw;
            }
        }

        #endregion
    }
}
