/*
 * Decodes a DA call reply about the system's Wi-Fi devices into an error code and a
 * WifiDevicesInfo value. Parse checks the buffer for null and minimum length and maps it onto
 * DA_CALL_STANDARD_INTERFACE. It then takes cbRes1 as Error and rebuilds cbRes2 as a 32-bit value
 * through ByteArrayToUInt before casting it.
 */
using System;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.AcpiWmi
{
    public class WifiDevicesConfiguration
    {
        public WifiDevicesInfo CurrentSystemInfo { get; set; }   // DA call response 2

        public ErrorEnum Error { get; set; } // DA call response 1

        public byte[] RawBufferData { get; private set; }

        /// <summary>
        /// Only Error is reset, and it is set to NoError. CurrentSystemInfo and RawBufferData keep
        /// whatever an earlier Parse left when a later buffer is null or short.
        /// </summary>
        private void Initialize()
        {
            Error = ErrorEnum.NoError;
        }

        public WifiDevicesConfiguration()
        {
            Initialize();
        }

        /// <summary>
        /// No separate Initialize call is needed here because Parse starts with one.
        /// </summary>
        public WifiDevicesConfiguration(byte[] wifiDevicesConfigurationBuffer)
        {
            Parse(wifiDevicesConfigurationBuffer);
        }

        /// <summary>
        /// Buffers shorter than this are rejected with InvalidInterfaceBuffer before mapping.
        /// </summary>
        private const int MINIMUM_WIFI_DEVICES_CONFIGURATION_BUFFER_SIZE = 36;

        /// <summary>
        /// Reads the first four bytes in machine byte order; BitConverter throws for a null array
        /// or one shorter than four bytes.
        /// </summary>
        public uint ByteArrayToUInt(byte[] bytes)
        {
            return BitConverter.ToUInt32(bytes, 0);
        }

        public void Parse(byte[] wifiDevicesConfigurationBuffer)
        {
            Initialize();

            if (wifiDevicesConfigurationBuffer == null)
            {
                Error = ErrorEnum.NullInterfaceBuffer;
            }
            else if (wifiDevicesConfigurationBuffer.Length < MINIMUM_WIFI_DEVICES_CONFIGURATION_BUFFER_SIZE)
            {
                Error = ErrorEnum.InvalidInterfaceBuffer;
            }
            else
            {
                DA_CALL_STANDARD_INTERFACE ifaceBuffer = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(wifiDevicesConfigurationBuffer, 0);
                RawBufferData = wifiDevicesConfigurationBuffer;
                // Unlike ThermalTables, the device info below is decoded even when cbRes1 reports
                // an error.
                Error = (ErrorEnum)ifaceBuffer.cbRes1;
                // GetBytes and ToUInt32 use the same byte order, so the value is rebuilt from the
                // first four bytes GetBytes returns.
                var byteList = BitConverter.GetBytes(ifaceBuffer.cbRes2);
                CurrentSystemInfo = (WifiDevicesInfo)ByteArrayToUInt(byteList);
            }
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("Current System Info:                  " + CurrentSystemInfo.ToString() + Environment.NewLine);
            builder.Append("Error:                         " + Error.ToString() + Environment.NewLine);
            return builder.ToString();
        }
    }
}
