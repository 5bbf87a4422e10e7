/*
 * Builds registry value paths under the battery extender root key and forwards reads, writes and
 * deletes to RegistryMethods. Each path is a full key path whose last segment names the value.
 * Settings paths are formed from the names of two enum values. The Boolean getters convert the
 * stored text with Convert.ToBoolean, so a missing value falls back to the text form of the
 * supplied default.
 */
namespace Torritix.CommandPowerManager.AcpiWmi
{
    public static class RegistryCalls
    {
        public static class BatteryExtender
        {
            public static readonly string RootKey = @"HKLM\Software\Torritix\CommandPowerManager\BatteryExtender";
            /// <summary>
            /// Format string whose {0} is replaced by a value name, giving RootKey plus one more
            /// path segment.
            /// </summary>
            public static readonly string ValueFromRootFormat = RootKey + @"\{0}";

            public static readonly string BatteryExtenderPolicyWasSetup = string.Format(ValueFromRootFormat, "BatteryExtenderPolicyWasSetup");
            public static readonly string BatteryExtenderIsOn = string.Format(ValueFromRootFormat, "BatteryExtenderIsOn");

            //HKLM\Software\Torritix\CommandPowerManager\BatteryExtender\IsBatteryExtenderServiceWorking (Service working flag)
            public static readonly string IsBatteryExtenderServiceWorking = string.Format(ValueFromRootFormat, "IsBatteryExtenderServiceWorking");

            //HKLM\Software\Torritix\CommandPowerManager\BatteryExtender\AllowBEonAC
            public static readonly string AllowBEonAC = string.Format(ValueFromRootFormat, "AllowBEonAC");

            public static readonly string RootKeyDCPM = @"HKLM\Software\Torritix\CommandPowerManager";
            public static readonly string ValueFromRootFormatDCPM = RootKeyDCPM + @"\{0}";

            public static readonly string InstallPath = string.Format(ValueFromRootFormatDCPM, "InstallPath");

            /// <summary>
            /// These three keep {0} unformatted, so a service name must be substituted before they
            /// are used as paths.
            /// </summary>
            public static readonly string RootKeyServiceControl = @"HKLM\System\CurrentControlSet\Services\{0}";
            public static readonly string StartValueServices = @"HKLM\System\CurrentControlSet\Services\{0}\Start";
            public static readonly string DelayStartValueServices = @"HKLM\System\CurrentControlSet\Services\{0}\DelayedAutostart";

            /// <summary>
            /// Joins two enum names under RootKey; for example, setting A and member B give
            /// RootKey\A\B. Because the ToString names become path segments, renaming an enum
            /// member changes where its value is stored.
            /// </summary>
            public static string GetRegKeyName(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType value)
            {
                return RootKey + "\\" + setting.ToString() + "\\" + value.ToString();
            }

            public static bool GetBatteryExtenderIsOnValue(bool defaultValue = false)
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other stored
                // text makes it throw a FormatException.
                return System.Convert.ToBoolean(RegistryMethods.ReadValue(BatteryExtenderIsOn, defaultValue.ToString()));
            }

            public static void SetBatteryExtenderIsOnValue(bool value)
            {
                // Stores the text form "True" or "False" with the BoolValue type, which
                // RegistryMethods.SaveValue passes to SetRegValue as RegistryValueKind.Unknown.
                RegistryMethods.SaveValue(BatteryExtenderIsOn, value.ToString(), RegistryValueDataType.BoolValue);
            }

            public static bool GetAllowBEonACValue(bool defaultValue = false)
            {
                return System.Convert.ToBoolean(RegistryMethods.ReadValue(AllowBEonAC, defaultValue.ToString()));
            }

            public static void SetAllowBEonACValue(bool value)
            {
                RegistryMethods.SaveValue(AllowBEonAC, value.ToString(), RegistryValueDataType.BoolValue);
            }

            public static string ReadValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type, string defval)
            {
                string regkey = GetRegKeyName(setting, type);
                return RegistryMethods.ReadValue(regkey, defval);
            }

            public static void SaveValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type, string value, RegistryValueDataType dataType)
            {
                string regkey = GetRegKeyName(setting, type);
                RegistryMethods.SaveValue(regkey, value, dataType);
            }

            public static void RemoveValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type)
            {
                string regkey = GetRegKeyName(setting, type);
                RegistryMethods.RemoveValue(regkey);
            }

            /// <summary>
            /// Passes any full path straight through, for example paths built from the service
            /// format strings above.
            /// </summary>
            public static string ReadValue(string path, string defVal)
            {
                return RegistryMethods.ReadValue(path, defVal);
            }
        }
    }
}
