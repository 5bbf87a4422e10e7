/*
 * Collects the BIOS version, model name, operating system caption and service tag from the
 * root\CIMV2 Win32 classes into a SystemData object. GetSystemData calls four pickers in sequence,
 * and each picker gets every instance's value from a query helper and keeps the first non-empty
 * one. The query helpers attach the scope and query to a ManagementException and rethrow it.
 * GetSystemData catches any exception, logs it and returns null, so a caller gets either all four
 * fields or nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Wmi
{
    public class SystemDataInterface
    {
        #region Public Methods

        /// <summary>
        /// Gets the system data for this computer.
        /// </summary>
        public SystemData GetSystemData()
        {
            SystemData systemData = null;
            try
            {
                // All four properties are filled inside one try. An exception from any query,
                // including a NullReferenceException when a queried property value is null,
                // discards the whole object, and the method returns null after logging.
                systemData = new SystemData();
                systemData.BiosVersion = GetBiosVersion();
                systemData.ModelName = GetModelName();
                systemData.OsSystemTitle = GetOperatingSystemTitle();
                systemData.ServiceTag = GetServiceTag();
            }
            catch (Exception exception)
            {
                Logger.TryWriteLogText("Unable to get system data", exception, "SMB-SDI01", EventLogEntryType.Error);
                systemData = null;
            }

            return systemData;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first non-null, non-empty SmbiosBiosVersion among all Win32_Bios instances,
        /// or string.Empty when there are none; for the values "" and "1.2.3" it returns "1.2.3".
        /// </summary>
        private string GetBiosVersion()
        {
            string biosVersion = string.Empty;

            List<string> allSmiBiosVersions = GetSmbiosBiosVersion();
            foreach (string curVersion in allSmiBiosVersions)
            {
                if (!string.IsNullOrEmpty(curVersion))
                {
                    biosVersion = curVersion;
                    break;
                }
            }

            return biosVersion;
        }

        /// <summary>
        /// Uses the same first-non-empty rule as GetBiosVersion, applied to the Model values from
        /// Win32_ComputerSystem.
        /// </summary>
        private string GetModelName()
        {
            string modelName = string.Empty;

            List<string> allModelNames = GetComputerSystemModel();
            foreach (string curName in allModelNames)
            {
                if (!string.IsNullOrEmpty(curName))
                {
                    modelName = curName;
                    break;
                }
            }

            return modelName;
        }

        /// <summary>
        /// Uses the same first-non-empty rule, applied to the Caption values from
        /// Win32_OperatingSystem.
        /// </summary>
        private string GetOperatingSystemTitle()
        {
            string osTitle = string.Empty;

            List<string> allOsTitles = GetComputerSystemOperatingSystemName();
            foreach (string curTitle in allOsTitles)
            {
                if (!string.IsNullOrEmpty(curTitle))
                {
                    osTitle = curTitle;
                    break;
                }
            }

            return osTitle;
        }

        /// <summary>
        /// The service tag is taken from the SerialNumber of Win32_BIOS, using the same
        /// first-non-empty rule.
        /// </summary>
        private string GetServiceTag()
        {
            string serviceTag = string.Empty;

            List<string> allServiceTags = GetComputerSystemServiceTag();
            foreach (string curTag in allServiceTags)
            {
                if (!string.IsNullOrEmpty(curTag))
                {
                    serviceTag = curTag;
                    break;
                }
            }

            return serviceTag;
        }

        /// <summary>
        /// Gets the full model name for this computer.
        /// </summary>
        private List<string> GetComputerSystemModel()
        {
            // The list holds one entry per returned instance, in enumeration order, and is empty
            // when WMI returns no instances.
            List<string> results = new List<string>();
            string query = @"SELECT Model FROM Win32_ComputerSystem";

            try
            {
                // Every helper queries WMI_SCOPE, the namespace that holds these Win32 classes.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_SCOPE, query))
                {
                    foreach (ManagementObject model in searcher.Get())
                    {
                        results.Add(model["Model"].ToString());
                    }
                }
            }
            catch (ManagementException exception)
            {
                // The scope and query are added to the exception's Data dictionary, and a bare
                // throw rethrows it with its original stack trace, so the log written by
                // GetSystemData shows which query failed.
                exception.Data.Add("Scope", WMI_SCOPE);
                exception.Data.Add("Query", query);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Gets the service tag for this computer.
        /// </summary>
        private List<string> GetComputerSystemServiceTag()
        {
            List<string> results = new List<string>();
            string query = @"SELECT SerialNumber FROM Win32_BIOS";

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_SCOPE, query))
                {
                    foreach (ManagementObject tag in searcher.Get())
                    {
                        results.Add(tag["SerialNumber"].ToString());
                    }
                }
            }
            catch (ManagementException exception)
            {
                // This adds the same context before rethrowing as GetComputerSystemModel does.
                exception.Data.Add("Scope", WMI_SCOPE);
                exception.Data.Add("Query", query);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Gets the Operating System caption or "title" for this machine.
        /// </summary>
        private List<string> GetComputerSystemOperatingSystemName()
        {
            List<string> results = new List<string>();
            string query = @"SELECT Caption FROM Win32_OperatingSystem";

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_SCOPE, query))
                {
                    foreach (ManagementObject os in searcher.Get())
                    {
                        results.Add(os["Caption"].ToString());
                    }
                }
            }
            catch (ManagementException exception)
            {
                // This adds the same context before rethrowing as GetComputerSystemModel does.
                exception.Data.Add("Scope", WMI_SCOPE);
                exception.Data.Add("Query", query);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Gets the bios version for this machine.
        /// </summary>
        private List<string> GetSmbiosBiosVersion()
        {
            List<string> results = new List<string>();
            string query = @"SELECT SmbiosBiosVersion FROM Win32_Bios";

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_SCOPE, query))
                {
                    foreach (ManagementObject version in searcher.Get())
                    {
                        results.Add(version["SmbiosBiosVersion"].ToString());
                    }
                }
            }
            catch (ManagementException exception)
            {
                // This adds the same context before rethrowing as GetComputerSystemModel does.
                exception.Data.Add("Scope", WMI_SCOPE);
                exception.Data.Add("Query", query);
                throw;
            }

            return results;
        }

        #endregion


        /// <summary>
        /// All four query helpers share this scope; the doubled backslash is C# escaping for a
        /// single backslash.
        /// </summary>
        private const string WMI_SCOPE = "root\\CIMV2";
    }
}
