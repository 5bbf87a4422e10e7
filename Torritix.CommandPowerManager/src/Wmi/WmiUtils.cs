using System;
using System.Management;

namespace Torritix.CommandPowerManager.Wmi
{
    /// <summary>
    /// This static class provides a set of extensions method and 
    /// fields used to simplify retrieving and processing WMI object 
    /// information.
    /// </summary>
    public static class WmiUtils
    {
        public const string NAMESPACE_ROOT_WMI = @"root/wmi";
        /// <summary>
        /// Creates a searcher for the given class in the root/wmi namespace.
        /// </summary>
        public static ManagementObjectSearcher GetObjectSearcherByClass(string className)
        {
            ManagementObjectSearcher result = new ManagementObjectSearcher(
                                                  new ManagementScope(NAMESPACE_ROOT_WMI),
                                                  new SelectQuery(className));

            EnumerationOptions enumerationOptions = new EnumerationOptions();
            enumerationOptions.EnsureLocatable = true;
            result.Options = enumerationOptions;

            return result;
        }
        /// <summary>
        /// Creates a searcher for the given WQL query in the root/wmi namespace.
        /// </summary>
        public static ManagementObjectSearcher GetObjectSearcherByQuery(string query)
        {
            ManagementObjectSearcher result = new ManagementObjectSearcher(
                                                  new ManagementScope(NAMESPACE_ROOT_WMI),
                                                  new WqlObjectQuery(query),
                                                  null);

            EnumerationOptions enumerationOptions = new EnumerationOptions();
            enumerationOptions.EnsureLocatable = true;
            result.Options = enumerationOptions;

            return result;
        }
        /// <summary>
        /// Returns the UTC time of the last system restart.
        /// </summary>
        public static DateTime LastRebootTime()
        {
            DateTime lastRebootTime = DateTime.Now.ToUniversalTime();

            const string wmiScope = @"root\CIMV2";
            const string wmiQuery = "SELECT LastBootUpTime FROM Win32_OperatingSystem WHERE Primary = true";

            try
            {
                using (ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(wmiScope, wmiQuery))
                {
                    foreach (ManagementObject queryObj in wmiSearcher.Get())
                    {
                        lastRebootTime = ManagementDateTimeConverter.ToDateTime(
                                            queryObj["LastBootUpTime"].ToString()).ToUniversalTime();
                    }
                }
            }
            catch (ManagementException)
            {
                throw;
            }

            return lastRebootTime;
        }
    }
}
