/*
 * Advanced charge: a weekly schedule kept by the BIOS, one beginning of day and work period per
 * day, that the batteries supporting the mode follow while it is on. The schedule is read from the
 * battery property (GetBatteryInfoEx, command 3) of the first battery that reports the mode, and
 * saved with a set-charge-mode call for all batteries with mode 7 and the schedule block after the
 * header (cbArg3). The mode is switched on and off by writing the tokens 0x375 and 0x374 (class 1,
 * selector 0); while it is on the batteries report mode 7. The administrator's policies may fix the
 * schedule (AC<Day>StartOfDayHour ...) and switch the feature (ACFeatureEnablement: 0 on, 1 off,
 * 2 removed); either makes the settings read-only.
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
    /// Constants of the advanced charge schedule
    /// </summary>
    public static class BatteryAdvancedChargeProvider
    {
        /// <summary>
        /// Step of the schedule's times, in minutes
        /// </summary>
        public const int AdvancedChargeTimeInterval = 15;
    }

    /// <summary>
    /// Advanced charge schedule and state
    /// </summary>
    public class AdvancedChargeProvider
    {
        #region Constants

        private const ushort NON_VOLATILE_STORAGE_CLASS = (ushort)CallingInterfaceClassValueEnum.DA_CLASS_01;
        private const ushort WRITE_NON_VOLATILE_STORAGE = 0x00;
        private const uint TOKEN_ADVANCED_CHARGE_DISABLE = 0x374;
        private const uint TOKEN_ADVANCED_CHARGE_ENABLE = 0x375;
        private const byte FIRST_BATTERY = 1;
        private const byte LAST_BATTERY = 15;
        private const uint ARGUMENT_IN_BUFFER = 0x100;
        private const int NO_POLICY = -1;

        private static readonly int HEADER_SIZE = Marshal.SizeOf(typeof(DA_CALL_STANDARD_INTERFACE));

        #endregion

        #region Constructors

        /// <summary>
        /// Provider; programs get it from MainProvider
        /// </summary>
        internal AdvancedChargeProvider()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Monday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Monday
        {
            get
            {
                return GetSetting(DayOfWeek.Monday);
            }
        }

        /// <summary>
        /// Tuesday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Tuesday
        {
            get
            {
                return GetSetting(DayOfWeek.Tuesday);
            }
        }

        /// <summary>
        /// Wednesday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Wednesday
        {
            get
            {
                return GetSetting(DayOfWeek.Wednesday);
            }
        }

        /// <summary>
        /// Thursday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Thursday
        {
            get
            {
                return GetSetting(DayOfWeek.Thursday);
            }
        }

        /// <summary>
        /// Friday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Friday
        {
            get
            {
                return GetSetting(DayOfWeek.Friday);
            }
        }

        /// <summary>
        /// Saturday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Saturday
        {
            get
            {
                return GetSetting(DayOfWeek.Saturday);
            }
        }

        /// <summary>
        /// Sunday's setting, read from the BIOS
        /// </summary>
        public AdvancedChargeSetting Sunday
        {
            get
            {
                return GetSetting(DayOfWeek.Sunday);
            }
        }

        /// <summary>
        /// True while the batteries charge by the advanced charge schedule; setting it switches the mode
        /// </summary>
        public bool IsActive
        {
            get
            {
                return ReadScheduleBattery().CurrentChargingMode == BatteryChargingModeEnum.AdvancedCharge;
            }
            set
            {
                try
                {
                    byte[] buffer = ComponentServiceClient.CreateBuffer(NON_VOLATILE_STORAGE_CLASS, WRITE_NON_VOLATILE_STORAGE);
                    ComponentServiceClient.Write(buffer, new DA_CALL_STANDARD_INTERFACE
                    {
                        Class = NON_VOLATILE_STORAGE_CLASS,
                        Selector = WRITE_NON_VOLATILE_STORAGE,
                        cbArg1 = value ? TOKEN_ADVANCED_CHARGE_ENABLE : TOKEN_ADVANCED_CHARGE_DISABLE
                    });
                    ComponentServiceClient.ExecuteOrThrow(ref buffer);
                }
                catch (Exception ex)
                {
                    Logger.TryWriteLogText(String.Format("Unable to switch advanced charge {0}", value ? "on" : "off"), ex, "OBJ-AC1", EventLogEntryType.Error);
                    throw;
                }
            }
        }

        /// <summary>
        /// True when a policy fixes the schedule or switches the feature on or off
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                int enablement = GetACFeatureEnablementPolicyValue();
                return enablement == (int)Policy.FeatureEnablement.POLICY_ON
                    || enablement == (int)Policy.FeatureEnablement.POLICY_OFF
                    || IsDOWSettingsPolicySet;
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
                    foreach (Policy.AdvancedChargeSetting name in Enum.GetValues(typeof(Policy.AdvancedChargeSetting)))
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
        /// Tells whether a battery supports advanced charge
        /// </summary>
        /// <returns>True when a battery reports the mode</returns>
        internal static bool IsSupported()
        {
            return FindScheduleBattery() != null;
        }

        /// <summary>
        /// Saves days of the schedule; the days not given keep their settings
        /// </summary>
        /// <param name="settings">Settings of the days to change</param>
        public void ChangeSettings(List<AdvancedChargeSetting> settings)
        {
            try
            {
                byte battery;
                BatteryProperty property = ReadScheduleBattery(out battery);
                AdvancedChargeMode schedule = property.AdvancedChargeMode;
                foreach (AdvancedChargeSetting setting in settings)
                {
                    setting.CopyTo(schedule.DailySettings[setting.Day]);
                }

                byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.SetBatteryInfoEx);
                ComponentServiceClient.Write(buffer, new DA_CALL_CHARGE_MODE_HEADER
                {
                    Class = MainProvider.BATTERY_CLASS,
                    Selector = (ushort)BatteryClassSelectEnum.SetBatteryInfoEx,
                    Command = (byte)BatteryChargeSettingEnum.ChargeMode,
                    BatteryNumber = battery,
                    ChargeMode = (byte)BatteryChargingModeEnum.AdvancedCharge,
                    cbArg3 = (uint)HEADER_SIZE,
                    ArgAttrib = ARGUMENT_IN_BUFFER,
                    BLength = (uint)Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION))
                });
                ComponentServiceClient.Write(buffer, schedule.ToStruct(), HEADER_SIZE);
                ComponentServiceClient.ExecuteOrThrow(ref buffer);

                // the schedule is saved through the advanced charge mode: the battery gets its own mode back
                if (property.CurrentChargingMode != BatteryChargingModeEnum.AdvancedCharge)
                {
                    buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.SetBatteryInfoEx);
                    ComponentServiceClient.Write(buffer, new DA_CALL_CHARGE_MODE_HEADER
                    {
                        Class = MainProvider.BATTERY_CLASS,
                        Selector = (ushort)BatteryClassSelectEnum.SetBatteryInfoEx,
                        Command = (byte)BatteryChargeSettingEnum.ChargeMode,
                        BatteryNumber = battery,
                        ChargeMode = (byte)property.CurrentChargingMode,
                        StartChargingLimit = (byte)property.CurrentStartChargingLimit,
                        StopChargingLimit = (byte)property.CurrentStopChargingLimit
                    });
                    ComponentServiceClient.ExecuteOrThrow(ref buffer);
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to save the advanced charge schedule", ex, "OBJ-AC2", EventLogEntryType.Error);
                throw;
            }
        }

        /// <summary>
        /// The setting that the policies give a day; a day not used when they give none
        /// </summary>
        /// <param name="day">Day of the week</param>
        /// <returns>The day's setting</returns>
        public AdvancedChargeSetting GetPolicySetting(DayOfWeek day)
        {
            int startHour = ReadPolicy(day, Policy.AdvancedChargeSetting.StartOfDayHour);
            int endHour = ReadPolicy(day, Policy.AdvancedChargeSetting.EndOfDayHour);
            if (startHour == NO_POLICY || endHour == NO_POLICY)
            {
                return new AdvancedChargeSetting(day);
            }
            return new AdvancedChargeSetting(day,
                new TimeSetting(startHour, Math.Max(0, ReadPolicy(day, Policy.AdvancedChargeSetting.StartOfDayMin))),
                new TimeSetting(endHour, Math.Max(0, ReadPolicy(day, Policy.AdvancedChargeSetting.EndOfDayMin))));
        }

        /// <summary>
        /// The feature-enablement policy: 0 on, 1 off, 2 removed (also when no policy is set)
        /// </summary>
        /// <returns>The policy value</returns>
        public int GetACFeatureEnablementPolicyValue()
        {
            return RegistryPath.ReadValue(Policy.AdvancedChargeValuePath(Policy.AdvancedCharge.FeatureEnablement), (int)Policy.FeatureEnablement.POLICY_REMOVE);
        }

        private AdvancedChargeSetting GetSetting(DayOfWeek day)
        {
            return AdvancedChargeSetting.FromDailySettings(ReadScheduleBattery().AdvancedChargeMode.DailySettings[day]);
        }

        private static int ReadPolicy(DayOfWeek day, Policy.AdvancedChargeSetting name)
        {
            return RegistryPath.ReadValue(Policy.AdvancedChargeSettingValuePath(day, name), NO_POLICY);
        }

        /// <summary>
        /// The property of the first battery that supports advanced charge
        /// </summary>
        /// <exception cref="NotSupportedException">No battery supports advanced charge</exception>
        private static BatteryProperty ReadScheduleBattery()
        {
            byte battery;
            return ReadScheduleBattery(out battery);
        }

        private static BatteryProperty ReadScheduleBattery(out byte battery)
        {
            BatteryProperty property = FindScheduleBattery(out battery);
            if (property == null)
            {
                throw new NotSupportedException("No battery supports advanced charge");
            }
            return property;
        }

        private static BatteryProperty FindScheduleBattery()
        {
            byte battery;
            return FindScheduleBattery(out battery);
        }

        private static BatteryProperty FindScheduleBattery(out byte battery)
        {
            for (battery = FIRST_BATTERY; battery <= LAST_BATTERY; battery++)
            {
                byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.GetBatteryInfoEx);
                ComponentServiceClient.Write(buffer, new DA_CALL_BATTERY_PROPERTY_HEADER
                {
                    Class = MainProvider.BATTERY_CLASS,
                    Selector = (ushort)BatteryClassSelectEnum.GetBatteryInfoEx,
                    Command = (byte)BatteryInfoExEnum.BatteryProperty,
                    BatteryNumber = battery,
                    cbArg2 = (uint)HEADER_SIZE
                });
                if (ComponentServiceClient.Execute(ref buffer) == ErrorEnum.NoError)
                {
                    BatteryProperty property = new BatteryProperty(buffer);
                    if (property.Error == ErrorEnum.NoError && property.SupportsAdvancedChargingMode && property.AdvancedChargeMode != null)
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
