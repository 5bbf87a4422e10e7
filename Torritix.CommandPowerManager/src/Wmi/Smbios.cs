/*
 * Reads the raw SMBIOS table bytes that Windows exposes through WMI, and returns null when they
 * are missing or cannot be read.
 */
using System;
using System.Diagnostics;
using System.Management;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Wmi
{
    /// <summary>
    /// A static class to encapsulate interactions with the WMI/SMBIOS interface.
    /// </summary>
    public static class Smbios
    {
        private const string WMI_QUERY_GET_ALL_RAW_SMBIOS_TABLES = @"SELECT * FROM MSSmBios_RawSMBiosTables";
        private const string WMI_PROPERTY_NAME_SIZE = @"Size";
        private const string WMI_PROPERTY_NAME_SMBIOSDATA = @"SMBiosData";

        /// <summary>
        /// Returns the SMBiosData bytes of the queried object, or null when the query yields
        /// nothing. Each returned object overwrites the buffer, so the last one decides, and a Size
        /// of zero or less yields null plus a warning. Only ManagementException is caught and
        /// logged; other exception types reach the caller.
        /// </summary>
        public static byte[] GetRawSmbiosData()
        {
            byte[] smbiosBuffer = null;

            try
            {
                using (ManagementObjectSearcher objectCollection = WmiUtils.GetObjectSearcherByQuery(WMI_QUERY_GET_ALL_RAW_SMBIOS_TABLES))
                {
                    foreach (ManagementObject managementObject in objectCollection.Get())
                    {
                        int smbiosSize = Convert.ToInt32(managementObject[WMI_PROPERTY_NAME_SIZE]);

                        if (smbiosSize > 0)
                        {
                            smbiosBuffer = (byte[])managementObject[WMI_PROPERTY_NAME_SMBIOSDATA];
                        }
                        else
                        {
                            smbiosBuffer = null;
                            Logger.TryWriteLogText("WMI returned an invalid SMBIOS data buffer.", null, "SMB-GRS01", EventLogEntryType.Warning);
                        }
                    }
                }
            }
            catch (ManagementException ex)
            {
                smbiosBuffer = null;
                Logger.TryWriteLogText("Unable to access raw SMBIOS tables from WMI.", ex, "SMB-GRS02", EventLogEntryType.Error);
            }

            return smbiosBuffer;
        }
    }
}
