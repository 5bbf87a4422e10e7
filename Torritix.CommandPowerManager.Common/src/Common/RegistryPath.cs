/*
 * Builds full registry value paths as strings and reads, writes and deletes values at those paths
 * through SystemRegistry. Each path carries the hive, the key and the value name together, with
 * the value name as the last segment. The paths fall under three roots: machine settings in HKLM,
 * per-user settings in HKCU, and a machine policy key. Nested classes group the paths by area.
 * Several helpers fill a "{0}" or "{0}{1}" placeholder with enum member names, so an enum member's
 * exact spelling decides which registry value it addresses.
 */
using System;
using Torritix.CommandPowerManager.Utilities;
using Microsoft.Win32;

namespace Torritix.CommandPowerManager.Common
{
    public static class RegistryPath
    {
        public static readonly String RootKey = @"HKLM\Software\Torritix\CommandPowerManager";
        /// <summary>
        /// Static initializers in a class run in textual order, so every field built from this
        /// format must stay below it; moved above, it would call String.Format with a null format
        /// and throw during type initialization. E.g. Version becomes
        /// @"HKLM\Software\Torritix\CommandPowerManager\Version".
        /// </summary>
        public static readonly String ValueFromRootFormat = @"HKLM\Software\Torritix\CommandPowerManager\{0}";
        public static readonly String InstallPath = String.Format(ValueFromRootFormat, "InstallPath");
        public static readonly String Version = String.Format(ValueFromRootFormat, "Version");
        public static readonly String PowerPlansSimPath = String.Format(ValueFromRootFormat, "PowerPlansSimCfgData");
        public static readonly String AdvancedChargePolicyWasSetup = String.Format(ValueFromRootFormat, "AdvancedChargePolicyWasSetup");
        public static readonly String PeakShiftPolicyWasSetup = String.Format(ValueFromRootFormat, "PeakShiftPolicyWasSetup");
        public static readonly String ThermalManagementPolicyWasSetup = String.Format(ValueFromRootFormat, "ThermalManagementPolicyWasSetup");
        public static readonly String BatteryExtenderPolicyWasSetup = String.Format(ValueFromRootFormat, "BatteryExtenderPolicyWasSetup");

        /// <summary>
        /// Converts whatever SystemRegistry returns for path into T and falls back to defaultValue
        /// when the result is null or the conversion throws. Only string, bool, int, double, enums
        /// and object are handled; any other T throws NotImplementedException.
        /// </summary>
        public static T ReadValue<T>(string path, T defaultValue)
        {
            object result = defaultValue;
            SystemRegistry registry = new SystemRegistry();
            object value = registry.GetRegValue(path, null);
            // This test comes before the type dispatch, so a missing value returns defaultValue
            // even for an unsupported T.
            if (value == null)
            {
                return defaultValue;
            }
            else if (typeof(T) == typeof(string))
            {
                // Any non-null object has a string form, so this branch never falls back to the
                // default.
                result = value.ToString();
            }
            else if (typeof(T) == typeof(bool))
            {
                try
                {
                    // A string converts only if it is "True" or "False" (case-insensitive,
                    // trimmed), while a number converts to true when non-zero. So the text "1"
                    // lands in the catch and yields defaultValue, but the integer 1 gives true.
                    result = Convert.ToBoolean(value);
                }
                catch
                {
                    return defaultValue;
                }
            }
            else if (typeof(T) == typeof(int))
            {
                try
                {
                    // Text is parsed in the current culture and doubles are rounded to the nearest
                    // integer, halves to even. E.g. "42" gives 42, "4.2" throws and yields
                    // defaultValue, and out-of-range numbers also land in the catch.
                    result = Convert.ToInt32(value);
                }
                catch
                {
                    return defaultValue;
                }
            }
            else if (typeof(T) == typeof(Double))
            {
                try
                {
                    // This parse and SaveValue's ToString for doubles both use the current
                    // culture, so a stored double reads back as written only while the decimal
                    // separator stays the same.
                    result = Convert.ToDouble(value);
                }
                catch
                {
                    return defaultValue;
                }
            }
            else if (typeof(T).BaseType == typeof(Enum))
            {
                try
                {
                    result = Enum.Parse(typeof(T), value.ToString());
                }
                catch
                {
                    return defaultValue;
                }
            }
            else if (typeof(T) == typeof(object))
            {
                // The stored object is handed back unconverted, so the caller must know its
                // runtime type.
                result = value;
            }
            else
            {
                throw new NotImplementedException(String.Format("Data type currently {0} not supported", typeof(T)));
            }
            // Each branch above produced an object of exactly type T, so this unboxing cast cannot
            // fail.
            return (T)result;
        }

        /// <summary>
        /// Chooses the registry value kind from T. Strings and doubles are written as text, ints as
        /// DWord, and every other type, including bool and enums, goes with
        /// RegistryValueKind.Unknown, which leaves the stored form to SystemRegistry. E.g.
        /// SaveValue(path, 2.5) writes the text "2.5" under a culture that uses '.', and
        /// ReadValue&lt;double&gt; turns that back into 2.5.
        /// </summary>
        public static void SaveValue<T>(string valuePath, T value)
        {
            SystemRegistry registry = new SystemRegistry();

            // ToString is called on value here, so a null string argument throws before anything
            // is written.
            if (typeof(T) == typeof(String) || typeof(T) == typeof(Double))
            {
                registry.SetRegValue(valuePath, value.ToString(), RegistryValueKind.String);
            }
            else if (typeof(T) == typeof(int))
            {
                registry.SetRegValue(valuePath, value, RegistryValueKind.DWord);
            }
            else
            {
                registry.SetRegValue(valuePath, value, RegistryValueKind.Unknown);
            }
        }

        /// <summary>
        /// Takes the same full value path that ReadValue and SaveValue use, and passes it unchanged
        /// to DeleteRegValue.
        /// </summary>
        public static void RemoveValue(string path)
        {
            SystemRegistry registry = new SystemRegistry();
            registry.DeleteRegValue(path);
        }

        /// <summary>
        /// Per-user paths under HKCU. The two localization names contain a backslash, so those
        /// paths reach one key deeper, e.g. ending in UI\Localization\Language.
        /// </summary>
        public static class UserInterface
        {
            public static readonly String RootKey = @"HKCU\Software\Torritix\CommandPowerManager\UI";
            public static readonly String ValueFromRootFormat = @"HKCU\Software\Torritix\CommandPowerManager\UI\{0}";
            public static readonly String SimulationMode = String.Format(ValueFromRootFormat, "SimConfigData");
            public static readonly String ExternalStringResources = String.Format(ValueFromRootFormat, "Localization\\External");
            public static readonly String Language = String.Format(ValueFromRootFormat, "Localization\\Language");
        }

        /// <summary>
        /// Mixes two roots. Timeout, UnknownBatteryAlertLastDisplayed and UserSettingValuePath are
        /// per-user paths under HKCU. The alert group values, AlertsPolicyVersion and
        /// PolicyValuePath use Policy's HKLM policy root.
        /// </summary>
        public static class Alerts
        {
            public static readonly string UserSettingRootKey = @"HKCU\Software\Torritix\CommandPowerManager\Alerts";
            public static readonly String ValueFromUserSettingRootFormat = @"HKCU\Software\Torritix\CommandPowerManager\Alerts\{0}";
            public static readonly string Timeout = String.Format(ValueFromUserSettingRootFormat, "Timeout");
            public static readonly String UnknownBatteryAlertLastDisplayed = String.Format(ValueFromUserSettingRootFormat, "UnknownBatteryAlertLastDisplayed");
            /// <summary>
            /// Reading Policy.ValueFromRootFormat runs Policy's static initializer first, and that
            /// format is a literal, so it is set here even though Policy is declared below.
            /// </summary>
            public static readonly String AdapterAlerts = String.Format(Policy.ValueFromRootFormat, "AdapterAlertsGroup");
            public static readonly String BatteryAlerts = String.Format(Policy.ValueFromRootFormat, "BatteryAlertsGroup");
            public static readonly String DockingStationAlerts = String.Format(Policy.ValueFromRootFormat, "DockAlertsGroup");
            public static readonly String ThermalAlerts = String.Format(Policy.ValueFromRootFormat, "ThermalAlertsGroup");
            public static readonly String OtherAlerts = String.Format(Policy.ValueFromRootFormat, "OtherAlertsGroup");
            public static readonly String AlertsPolicyVersion = String.Format(Policy.ValueFromRootFormat, "AlertsPolicyVersion");
            
            /// <summary>
            /// The path helpers format members by name, not number, so each name as spelled here is
            /// the registry value name. Renaming a member moves the setting it reads, while the
            /// explicit numbers matter only where values are stored or compared numerically.
            /// </summary>
            public enum AlertName
            {
                AdapterUnknown = 0,
                BelowMinimumForExpressCharge = 1,
                BelowSystemMinimum = 2,
                UndersizeAdapter = 3,
                PowerAdapterConnectedToNonPowerInput = 4,
                BatteryCannotPowerDockingStation = 5,
                DockFirmwareUpdateRequiresReboot = 6,
                DockConnectedToNonPowerInput = 7,
                MultipleDocksNotSupported = 8,
                UsbCCableCapabilityBelowDockRequirement = 9,
                UsbCPortCapabilityBelowDockRequirement = 10,
                UsbCPowerAdapterNotSupported = 11,
                DockPowerCapabilityBelowSystemMinimum = 12,
                UsbCCableIncompatibleWithPort = 13,
                UsbCPortPartialFuncitonalitySinglePortOnly = 14,
                UsbCPortPartialFuncitonalityAlternatePortAvailable = 15,
                UsbCPortDockConnectedToDisplayPort = 16,
                UsbCPortSinglePortVideoDataOnly = 17,
                UsbCDualCCableIsNotSupported = 18,
                UsbCDualCCableIsOnlySupported = 19,
                UsbCDualCDockIsNotCompatible = 20,
                BatteryUnknown = 21,
                CommunicationIssue = 22,
                HealthError_PermFail = 23,
                HealthFair_Caution2 = 24,
                HealthGood_Caution1 = 25,
                HealthPoor_Replace = 26,
                ReserveBatteryInsufficiantPower = 27,
                UnsupportedBatterySlice = 28,
                MinimalCpuFanFailure = 29,
                MinimalGpuFanFailure = 30,
                CatastrophicFanFailure = 31,
                UsbDeviceNotRecognized = 32,
                UsbPortIncompatibility = 33,
                DisplayPortIncompatibility = 34,
                PowerPortIncompatibility = 35,
                DockPortDeviceIncompatibility = 36,
                PortPowerCapabilityBelowDeviceRequirement = 37,
                DockAttachmentDisabledSystemPort = 38,
                WirelessChargingThermalIssue = 39,
                WirelessChargingCoilOffset = 40
            };

            /// <summary>
            /// E.g. AlertName.UndersizeAdapter gives
            /// @"HKCU\Software\Torritix\CommandPowerManager\Alerts\UndersizeAdapter"; an undefined
            /// cast such as (AlertName)99 formats as "99".
            /// </summary>
            public static string UserSettingValuePath(AlertName name)
            {
                return string.Format(ValueFromUserSettingRootFormat, name);
            }

            /// <summary>
            /// Alert policy values sit directly under the policy root, beside the feature values,
            /// with the bare member name, e.g. "...\CommandPowerManager\BatteryUnknown".
            /// </summary>
            public static string PolicyValuePath(AlertName name)
            {
                return string.Format(Policy.ValueFromRootFormat, name);
            }
        }

        public static class Policy
        {
            public static readonly String RootKey = @"HKLM\SOFTWARE\Policies\Torritix\CommandPowerManager";
            public static readonly String ValueFromRootFormat = @"HKLM\SOFTWARE\Policies\Torritix\CommandPowerManager\{0}";

            /// <summary>
            /// Numbered from zero: POLICY_ON is 0, POLICY_OFF is 1 and POLICY_REMOVE is 2.
            /// </summary>
            public enum FeatureEnablement
            {
                POLICY_ON = 0,
                POLICY_OFF,
                POLICY_REMOVE
            }

            /// <summary>
            /// Numbered from 1, so Custom is 5 and 0 is not a member. ReadValue still returns
            /// (RestrictedBatteryChargeModeRegNames)0 for stored "0", because Enum.Parse accepts
            /// undefined numbers.
            /// </summary>
            public enum RestrictedBatteryChargeModeRegNames
            {
                RestrictChargeModeStandard = 1,
                RestrictChargeModeExpress,
                RestrictChargeModePrimarilyAC,
                RestrictChargeModeAdaptive,
                RestrictChargeModeCustom
            }

            public static readonly String BIPolicyVersion = String.Format(ValueFromRootFormat, "BIPolicyVersion");
            public static readonly String BatterySettingsGroup = String.Format(ValueFromRootFormat, "BatterySettingsGroup");
            public static readonly String ChargeModeSetting = String.Format(ValueFromRootFormat, "BIChargeMode");
            public static readonly String CustomChargeStart = String.Format(ValueFromRootFormat, "BICustomChargeStartValue");
            public static readonly String CustomChargeStop = String.Format(ValueFromRootFormat, "BICustomChargeStopValue");
            /// <summary>
            /// Formatting "BI{0}" into the root format leaves the inner "{0}" in place, so the
            /// result is itself a format for a second String.Format. The same holds for the PS, AC,
            /// TM and BE formats below.
            /// </summary>
            public static readonly String BatteryInfoValueFormat = String.Format(ValueFromRootFormat, "BI{0}");
            public static readonly String OrderBatteryLinkGroup = String.Format(ValueFromRootFormat, "OrderBatteryLinkGroup");
            public static readonly String OrderBatteryLink = String.Format(ValueFromRootFormat, "BIOrderBattery");
            public static readonly String ProductFeedbackLinkGroup = String.Format(ValueFromRootFormat, "GNProductFeedbackLinkGroup");
            public static readonly String ProductFeedbackLinkHidden = String.Format(ValueFromRootFormat, "GNProductFeedbackLinkHidden");
            public static readonly String PeakShiftFeatureEnablementGroup = String.Format(ValueFromRootFormat, "PSFeatureEnablementGroup");
            public static readonly String PeakShiftRestorePowerThresholdGroup = String.Format(ValueFromRootFormat, "PSRestorePowerThresholdGroup");
            public static readonly String PeakShiftValueFormat = String.Format(ValueFromRootFormat, "PS{0}");
            /// <summary>
            /// Two placeholders remain here: day name then setting name. E.g. Monday and
            /// OnBatteryHour give "...\PSMondayOnBatteryHour".
            /// </summary>
            public static readonly String PeakShiftDayValueFormat = String.Format(ValueFromRootFormat, "PS{0}{1}");
            public static readonly String PSPolicyVersion = String.Format(ValueFromRootFormat, "PSPolicyVersion");
            public static readonly String AdvancedChargeFeatureEnablementGroup = String.Format(ValueFromRootFormat, "ACFeatureEnablementGroup");
            public static readonly String AdvancedChargeValueFormat = String.Format(ValueFromRootFormat, "AC{0}");
            public static readonly String AdvancedChargeDayValueFormat = String.Format(ValueFromRootFormat, "AC{0}{1}");
            public static readonly String ACPolicyVersion = String.Format(ValueFromRootFormat, "ACPolicyVersion");
            public static readonly String ThermalManagementFeatureEnablementGroup = String.Format(ValueFromRootFormat, "TMFeatureEnablementGroup");
            public static readonly String ThermalSettingValueFormat = String.Format(ValueFromRootFormat, "TM{0}");
            public static readonly String ThermalManagementSettingFormat = String.Format(ValueFromRootFormat, "TMMode{0}");
            public static readonly String ThermalManagementSettingsEnablementGroup = String.Format(ValueFromRootFormat, "TMSettingsGroup");
            public static readonly String TMPolicyVersion = String.Format(ValueFromRootFormat, "TMPolicyVersion");
            public static readonly String BatteryExtenderValueFormat = String.Format(ValueFromRootFormat, "BE{0}");

            /// <summary>
            /// Paths are "PS" plus the member name, e.g. PSRestorePowerThresholdLimitMax.
            /// PSFeatureEnablement from this enum is a different value from
            /// PeakShiftFeatureEnablementGroup's PSFeatureEnablementGroup.
            /// </summary>
            public enum PeakShift
            {
                FeatureEnablement = 0,
                RestorePowerThreshold,
                RestorePowerThresholdLimitMin,
                RestorePowerThresholdLimitMax
            }

            /// <summary>
            /// Three hour and minute pairs. Combined with the seven DayOfWeek members this gives 42
            /// distinct per-day value paths.
            /// </summary>
            public enum PeakShiftSetting
            {
                OnBatteryHour = 0,
                OnBatteryMin,
                OnPowerNoChargeHour,
                OnPowerNoChargeMin,
                OnPowerWithChargeHour,
                OnPowerWithChargeMin
            }

            public static string PeakShiftValuePath(PeakShift name)
            {
                return string.Format(PeakShiftValueFormat, name);
            }

            /// <summary>
            /// DayOfWeek formats by its English member name in any culture. E.g. Sunday with
            /// OnPowerWithChargeMin yields "...\PSSundayOnPowerWithChargeMin".
            /// </summary>
            public static string PeakShiftSettingValuePath(DayOfWeek day, PeakShiftSetting name)
            {
                return string.Format(PeakShiftDayValueFormat, day, name);
            }

            public enum AdvancedCharge
            {
                FeatureEnablement = 0
            }

            /// <summary>
            /// Four members times seven days give 28 per-day paths, e.g. ACTuesdayEndOfDayMin.
            /// </summary>
            public enum AdvancedChargeSetting
            {
                StartOfDayHour = 0,
                StartOfDayMin,
                EndOfDayHour,
                EndOfDayMin
            }

            public static string AdvancedChargeValuePath(AdvancedCharge name)
            {
                return string.Format(AdvancedChargeValueFormat, name);
            }

            public static string AdvancedChargeSettingValuePath(DayOfWeek day, AdvancedChargeSetting name)
            {
                return string.Format(AdvancedChargeDayValueFormat, day, name);
            }

            /// <summary>
            /// Yields TMDisabled, TMMode and TMActiveAcousticControl. TMMode is distinct from the
            /// per-mode values such as TMModeBalanced that ThermalSettingValuePath builds.
            /// </summary>
            public enum ThermalManagementSetting
            {
                Disabled = 0,
                Mode,
                ActiveAcousticControl,
            }

            /// <summary>
            /// Numbered from 1, so Balanced is 1 and Ultra is 4; 0 is not a member.
            /// </summary>
            public enum ThermalModes
            {
                Balanced = 1,
                Cool,
                Quiet,
                Ultra
            }

            public static string ThermalManagementValuePath(ThermalManagementSetting name)
            {
                return string.Format(ThermalSettingValueFormat, name);
            }

            public static string ThermalSettingValuePath(ThermalModes name)
            {
                return string.Format(ThermalManagementSettingFormat, name);
            }

            /// <summary>
            /// Yields BEFeatureEnablementGroup and BEDisabled under the policy root.
            /// </summary>
            public enum BatteryExtender
            {
                FeatureEnablementGroup = 0,
                Disabled
            }
            
            public static string BatteryExtenderValuePath(BatteryExtender name)
            {
                return string.Format(BatteryExtenderValueFormat, name);
            }
        }
    }
}
