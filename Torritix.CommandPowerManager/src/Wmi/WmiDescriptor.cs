/*
 * Finds and checks the WMI descriptor that the firmware publishes, and records the interface
 * version and the buffer length that DAInterface requires. Initialize goes through the WMI_Query
 * instances and takes the QDATA bytes of the one named WMI_ACPI_INSTANCE. It maps the first 16
 * bytes onto WmiDescriptorStruct, then checks the vendor signature, the object signature and that
 * the buffer length is positive. IsInitialized becomes true only when every check passes, and
 * DAInterface.ExecuteDACommand accepts a descriptor only after that.
 */
using System.Diagnostics;
using System;
using System.Management;
using Torritix.CommandPowerManager.Utilities;
using System.Runtime.InteropServices;
using System.Text;

namespace Torritix.CommandPowerManager.Wmi
{
    public class WmiDescriptor
    {
        /// <summary>
        /// DAInterface.ExecuteDACommand uses this as the lower bound for both BufferLength and the
        /// caller's interface buffer.
        /// </summary>
        public const int MINIMUM_INTERFACE_BUFFER_SIZE = 36;
        /// <summary>
        /// Initialize and DAInterface both use this instance name, upper-cased on both sides, to
        /// pick the ACPI WMI object among the instances returned.
        /// </summary>
        public const string WMI_ACPI_INSTANCE = "ACPI\\PNP0C14\\0_0";
        public const string WMI_PROPERTY_NAME_BYTES = "Bytes";
        public const string WMI_PROPERTY_NAME_INSTANCENAME = "InstanceName";

        private const int WMI_DESCRIPTOR_VENDOR_LENGTH = 4;
        private const int WMI_DESCRIPTOR_SIGNATURE_LENGTH = 4;
        private const string WMI_CLASS_NAME_WMI_QUERY = "WMI_Query";
        private const string WMI_DESCRIPTOR_VALID_VENDOR_SIGNATURE = "TORRITIX";
        private const string WMI_DESCRIPTOR_VALID_OBJECT_SIGNATURE = " WMI";
        private const string WMI_PROPERTY_NAME_QDATA = "QDATA";        

        /// <summary>
        /// The wmi descriptor struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct WmiDescriptorStruct
        {
            /// <summary>
            /// With Pack = 1 and four UInt32 fields, the offsets are 0, 4, 8 and 12 with no
            /// padding, and Marshal.SizeOf gives 16, the smallest QDATA length that Initialize
            /// accepts.
            /// </summary>
            public UInt32 VendorSignature;
            public UInt32 ObjectSignature;
            public UInt32 WmiInterfaceVersion;
            public UInt32 WmiBufferLength;
        }

        /// <summary>
        ///  A vendor string token in the bios that tells the OS the object signature are of type "TORRITIX".
        /// </summary>
        public string Vendor { get; set; }

        /// <summary>
        /// A signature string in the bios that identifies the WMI object.
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// An integer version of the WMI interface
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// An integer describing the required buffer length for WMI sets/gets
        /// </summary>
        public int BufferLength { get; set; }

        /// <summary>
        /// This becomes true only when Initialize finds an instance that passes every check, and
        /// DAInterface refuses to run commands while it is false.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Empty strings and -1 for Version and BufferLength mark a descriptor that has not been
        /// initialized yet.
        /// </summary>
        public WmiDescriptor()
        {
            Vendor = "";
            Signature = "";
            Version = -1;
            BufferLength = -1;
            IsInitialized = false;
        }

        /// <summary>
        /// Each failed check logs and moves on to the next instance with continue, so a later
        /// instance can still succeed. Properties written while a rejected instance was checked
        /// keep those values even when IsInitialized ends false. Any exception is caught and logged
        /// as an error, and IsInitialized stays false.
        /// </summary>
        public void Initialize()
        {
            try
            {
                using (ManagementObjectSearcher objectCollection = WmiUtils.GetObjectSearcherByClass(WMI_CLASS_NAME_WMI_QUERY))
                {
                    foreach (ManagementObject managementObject in objectCollection.Get())
                    {
                        string instance = managementObject[WMI_PROPERTY_NAME_INSTANCENAME].ToString().ToUpperInvariant();

                        // WMI instance must be valid and WMI returned data must not be null.
                        if (instance.Equals(WMI_ACPI_INSTANCE.ToUpperInvariant())
                            && ((ManagementBaseObject)managementObject[WMI_PROPERTY_NAME_QDATA])[WMI_PROPERTY_NAME_BYTES] != null)
                        {                            
                            WmiDescriptorStruct wmiDescriptorStruct = new WmiDescriptorStruct();
                            byte[] wmiDataBuffer = (byte[])((ManagementBaseObject)managementObject[WMI_PROPERTY_NAME_QDATA])[WMI_PROPERTY_NAME_BYTES];

                            if (wmiDataBuffer == null)
                            {
                                Logger.TryWriteLogText("WMI returned a null SMBIOS data buffer", EventLogEntryType.Information, "SMB-IAW01");
                                continue;
                            }
                            else if (wmiDataBuffer.Length < Marshal.SizeOf(wmiDescriptorStruct))
                            {
                                string logText = String.Format("WMI returned an invalid SMBIOS data buffer (length={0} bytes)", wmiDataBuffer.Length);
                                Logger.TryWriteLogText(logText, EventLogEntryType.Information, "SMB-IAW02");
                                continue;
                            }

                            wmiDescriptorStruct = ByteMapper.BytesToStruct<WmiDescriptorStruct>(wmiDataBuffer, 0);

                            // The four bytes of the UInt32 are taken in the machine's byte order,
                            // decoded with Encoding.Default (the system ANSI code page) and
                            // compared with the expected text using the culture-sensitive
                            // CompareTo.
                            Vendor = Encoding.Default.GetString(BitConverter.GetBytes(wmiDescriptorStruct.VendorSignature));
                            if (Vendor.CompareTo(WMI_DESCRIPTOR_VALID_VENDOR_SIGNATURE) != 0)
                            {
                                string logText = String.Format("WMI returned an invalid SMBIOS vendor signature \"{0}\")", Vendor);
                                Logger.TryWriteLogText(logText, EventLogEntryType.Information, "SMB-IAW03");
                                continue;
                            }

                            Signature = Encoding.Default.GetString(BitConverter.GetBytes(wmiDescriptorStruct.ObjectSignature));
                            if (Signature.CompareTo(WMI_DESCRIPTOR_VALID_OBJECT_SIGNATURE) != 0)
                            {
                                string logText = String.Format("WMI returned an invalid SMBIOS object signature \"{0}\")", Signature);
                                Logger.TryWriteLogText(logText, EventLogEntryType.Information, "SMB-IAW04");
                                continue;
                            }

                            // The unsigned fields are cast to int, so a length of 0x80000000 or
                            // more turns negative; for example, 0x80000000 gives -2147483648,
                            // which the check below rejects along with zero.
                            Version = (int)wmiDescriptorStruct.WmiInterfaceVersion;
                            BufferLength = (int)wmiDescriptorStruct.WmiBufferLength;

                            // Some sanity checks on the WMI buffer descriptor size.
                            if (BufferLength <= 0)
                            {
                                string logText = String.Format("WMI returned an invalid SMBIOS buffer length ({0} bytes)", BufferLength);
                                Logger.TryWriteLogText(logText, EventLogEntryType.Information, "SMB-IAW05");
                                continue;
                            }

                            // Scanning stops at the first instance that passes every check.
                            IsInitialized = true;
                            break;
                        }
                    }
                }

                // This logs when no instance qualified, which includes the case where WMI_Query
                // returns no instances at all.
                if (!IsInitialized)
                {
                    Logger.TryWriteLogText("Unable to get SMBIOS WMI descriptor", EventLogEntryType.Information, "SMB-IAW06");
                }
            }
            catch (Exception exception)
            {
                Logger.TryWriteLogText("Possible problem with user permissions.", exception, "SMB-IAW07", EventLogEntryType.Error);
            }
        }
    }
}
