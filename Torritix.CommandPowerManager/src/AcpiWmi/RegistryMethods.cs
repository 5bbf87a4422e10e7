namespace Torritix.CommandPowerManager.AcpiWmi
{
    using Torritix.CommandPowerManager.Utilities;
    using Microsoft.Win32;

    internal static class RegistryMethods
    {
        public static string ReadValue(string path, string defval)
        {
            string val = defval;
            SystemRegistry registry = new SystemRegistry();
            object regVal = registry.GetRegValue(path, null);
            if (regVal == null)
            {
                return defval;
            }
            else
            {
                val = regVal.ToString();
                return val;
            }
        }

        public static void SaveValue(string valuePath, string value, RegistryValueDataType dataType)
        {
            SystemRegistry registry = new SystemRegistry();
            string regkey = valuePath;

            if (dataType == RegistryValueDataType.StringValue)
            {
                registry.SetRegValue(regkey, value, Microsoft.Win32.RegistryValueKind.String);
            }
            else if (dataType == RegistryValueDataType.IntValue)
            {
                registry.SetRegValue(regkey, value, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                registry.SetRegValue(regkey, value, RegistryValueKind.Unknown);
            }
        }

        public static void RemoveValue(string path)
        {
            SystemRegistry registry = new SystemRegistry();
            registry.DeleteRegValue(path);
        }
    }
}
