/*
 * Sends a checked request buffer to the firmware through WMI and returns the response in the same
 * buffer variable. ExecuteDACommand first checks a WmiDescriptor prepared by
 * WmiDescriptor.Initialize and compares the buffer's length with it. It then reads a class and a
 * selector from the buffer header, and IsValidClassAndSelector allows or refuses that pair. An
 * allowed request is wrapped in a root/wmi BDat instance and passed to DoBFn on the BFn instance
 * that matches the ACPI instance name, and the returned bytes replace the caller's buffer. Each
 * failure is logged and reported as false.
 */
using System;
using System.Diagnostics;
using System.Management;

using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Wmi
{
    /// <summary>
    /// Class that is responsible for executing DA commands.
    /// </summary>
    public static class DAInterface
    {
        /// <summary>
        /// These names address the root/wmi objects used for a call: a BDat instance carries the
        /// bytes in its Bytes property, and DoBFn on a BFn instance receives it through the Data
        /// parameter.
        /// </summary>
        private const string WMI_CLASS_NAME_BDAT = "BDat";
        private const string WMI_CLASS_NAME_BFN = "BFn";
        private const string WMI_BFN_METHOD_DOBFN = "DoBFn";
        private const string WMI_PROPERTY_NAME_DATA = "Data";

        /// <summary>
        /// Checks if the class/selector combination is valid.
        /// </summary>
        /// <param name="classValue"> Class type. </param>
        /// <param name="selectorValue"> Selector type. </param>
        /// <returns> True, if the class/selector is valid; otherwise, false. </returns>
        private static bool IsValidClassAndSelector(int classValue, int selectorValue)
        {
            bool result = false;

            // Only the four listed class values can pass, each with its own allowed selectors; any
            // other class falls to default and is rejected.
            switch (classValue)
            {
                case (int)ClassType.PrimaryBios:
                    result = (selectorValue == (int)PrimaryBiosSelectorType.BIOSControl);
                    break;

                case (int)ClassType.ChassisIntrusion:
                    result = (selectorValue == (int)ChassisIntrusionSelectorType.ChassisIntrusionCapabilitiesQuery);
                    break;

                case (int)ClassType.DeviceControl:
                    // DeviceControl accepts an inclusive range between two enum members plus two
                    // single selectors outside it, so the range depends on the enum's numeric
                    // order and renumbering those members changes what is allowed.
                    result = (((selectorValue >= (int)DeviceControlSelectorType.BluetoothContinuedAudioEnablePerOsRequest) &&
                               (selectorValue <= (int)DeviceControlSelectorType.Radio4StateWiredEthernetKBDControl)) ||
                               (selectorValue == (int)DeviceControlSelectorType.TorritixChiclDataInterfaceControlForFan) ||
                               (selectorValue == (int)DeviceControlSelectorType.TorritixChiclDataInterface));
                    break;

                case (int)ClassType.StateCharacteristics:
                    result = (selectorValue == (int)StateCharacteristicsSelectorType.UnifiedSecurityHubandToken) ||
                             (selectorValue == (int)StateCharacteristicsSelectorType.PowerBatteryStatus) ||
                             (selectorValue == (int)StateCharacteristicsSelectorType.PowerAcStatus);
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Executes the DA command.
        /// </summary>
        /// <param name="wmiDescriptor"> A valid smbios wmi descriptor. </param>
        /// <param name="interfaceBuffer"> Contains the request and the result. </param>
        /// <returns> True, if the DA command succeeded; otherwise, false. </returns>
        public static bool ExecuteDACommand(WmiDescriptor wmiDescriptor, ref byte[] interfaceBuffer)
        {
            // The guards run in this order, and each logs its own code and returns false with
            // interfaceBuffer untouched. The descriptor must be initialized so that BufferLength
            // holds the firmware's size, and the caller's buffer must be exactly that long and at
            // least MINIMUM_INTERFACE_BUFFER_SIZE bytes.
            if (wmiDescriptor == null)
            {
                Logger.TryWriteLogText("WMI descriptor is null", EventLogEntryType.Information, "SMB-EI00");
                return false;
            }
            else if (!wmiDescriptor.IsInitialized)
            {
                Logger.TryWriteLogText("WMI not initialized", EventLogEntryType.Information, "SMB-EI01");
                return false;
            }
            else if (wmiDescriptor.BufferLength < WmiDescriptor.MINIMUM_INTERFACE_BUFFER_SIZE)
            {
                Logger.TryWriteLogText("The WMI buffer size is less than the minimum required buffer size", EventLogEntryType.Information, "SMB-EI02");
                return false;
            }
            else if (interfaceBuffer == null)
            {
                Logger.TryWriteLogText("The interface buffer is null", EventLogEntryType.Information, "SMB-EI03");
                return false;
            }
            else if (interfaceBuffer.Length < WmiDescriptor.MINIMUM_INTERFACE_BUFFER_SIZE)
            {
                Logger.TryWriteLogText("The interface buffer size is less than the minimum required buffer size", EventLogEntryType.Information, "SMB-EI04");
                return false;
            }
            else if (interfaceBuffer.Length != wmiDescriptor.BufferLength)
            {
                Logger.TryWriteLogText("The WMI buffer size and interface buffer size do not match", EventLogEntryType.Information, "SMB-EI05");
                return false;
            }

            // The first four bytes form the request header: bytes 0-1 hold the class and bytes 2-3
            // the selector, read in the machine's byte order. On a little-endian host, a buffer
            // starting 01 00 02 00 yields class 1 and selector 2.
            UInt16 classValue = BitConverter.ToUInt16(interfaceBuffer, 0);
            UInt16 selectorValue = BitConverter.ToUInt16(interfaceBuffer, 2);
            // A refused pair returns here, before any WMI object is created or invoked.
            if (false == DAInterface.IsValidClassAndSelector(classValue, selectorValue))
            {
                string logString = String.Format("Invalid Class ({0}) or Selector ({1}) requested", classValue, selectorValue);
                Logger.TryWriteLogText(logString, EventLogEntryType.Information, "SMB-EI07");
                return false;
            }

            // This stays false unless a matching BFn instance is found and DoBFn returns without
            // throwing.
            bool result = false;

            try
            {
                // The BDat instance serves only as a container: its Bytes property receives the
                // whole request buffer, and the object becomes the Data argument of DoBFn.
                using (ManagementClass managemenetClass = new ManagementClass("root/wmi", WMI_CLASS_NAME_BDAT, null))
                {
                    ManagementBaseObject wmiBufferParam = managemenetClass.CreateInstance();
                    wmiBufferParam.SetPropertyValue(WmiDescriptor.WMI_PROPERTY_NAME_BYTES, interfaceBuffer);

                    using (ManagementObjectSearcher objectCollection = WmiUtils.GetObjectSearcherByClass(WMI_CLASS_NAME_BFN))
                    using (ManagementObjectCollection instances = objectCollection.Get())
                    {
                        // Only the instance whose InstanceName equals WMI_ACPI_INSTANCE is used,
                        // compared case-insensitively by upper-casing both sides. The loop stops
                        // at the first match, and if no instance matches the method returns false.
                        foreach (ManagementObject managementObject in instances)
                        {
                            // Each enumerated object is disposed here, including the ones skipped
                            // because their name does not match.
                            using (managementObject)
                            {
                                string instance = managementObject[WmiDescriptor.WMI_PROPERTY_NAME_INSTANCENAME].ToString().ToUpperInvariant();
                                if (instance.Equals(WmiDescriptor.WMI_ACPI_INSTANCE.ToUpperInvariant()))
                                {
                                    ManagementBaseObject inParams = managementObject.GetMethodParameters(WMI_BFN_METHOD_DOBFN);
                                    inParams[WMI_PROPERTY_NAME_DATA] = wmiBufferParam;
                                    ManagementBaseObject outData = managementObject.InvokeMethod(WMI_BFN_METHOD_DOBFN, inParams, null);
                                    // The output's Data property holds an object whose Bytes are
                                    // the response. The ref parameter is reassigned to that array,
                                    // so the caller's variable points to the returned array and
                                    // this method never writes into the array the caller passed
                                    // in.
                                    wmiBufferParam = ((ManagementBaseObject)outData.Properties[WMI_PROPERTY_NAME_DATA].Value);
                                    interfaceBuffer = (byte[])wmiBufferParam[WmiDescriptor.WMI_PROPERTY_NAME_BYTES];
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception during the WMI work, such as a missing class or a failed
                // invocation, is logged as an error and turned into a false result instead of
                // propagating.
                Logger.TryWriteLogText("Exception thrown while executing DA call.", exception, "SMB-EI08", EventLogEntryType.Error);
            }

            return result;
        }
    }
}
