/*
 * Wraps SystemRegistry to read, write or delete one registry value named by a full path string. A
 * new SystemRegistry instance is created for each call, and no state is kept between calls.
 */
namespace Torritix.CommandPowerManager.AcpiWmi
{
    using Torritix.CommandPowerManager.Utilities;
    using Microsoft.Win32;

    internal static class RegistryMethods
    {
        public static string ReadValue(string path, string defval)
        {
            SystemRegistry registry = new SystemRegistry();
            object regVal = registry.GetRegValue(path, null);
            // A null result from GetRegValue yields defval; any value that is found is returned as
            // its ToString text.
            if (regVal == null)
            {
                return defval;
            }
            else
            {
                return regVal.ToString();
            }
        }

        public static void SaveValue(string valuePath, string value, RegistryValueDataType dataType)
        {
            SystemRegistry registry = new SystemRegistry();

            // StringValue maps to String and IntValue to DWord; every other type, including
            // BoolValue, maps to RegistryValueKind.Unknown. The value is passed as a string in all
            // three cases.
            if (dataType == RegistryValueDataType.StringValue)
            {
                registry.SetRegValue(valuePath, value, Microsoft.Win32.RegistryValueKind.String);
            }
            else if (dataType == RegistryValueDataType.IntValue)
            {
                registry.SetRegValue(valuePath, value, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                registry.SetRegValue(valuePath, value, RegistryValueKind.Unknown);
            }
        }

        public static void RemoveValue(string path)
        {
            SystemRegistry registry = new SystemRegistry();
            registry.DeleteRegValue(path);
        }
    }
}
