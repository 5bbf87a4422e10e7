/*
 * Portable battery table: SMBIOS type 22, or an inactive structure (type 126) whose handle lies in
 * the battery handle range. The fields are mapped from SMBIOS_TABLE_PORTABLE_BATTERY at the table's
 * start and the string indexes are resolved through Strings. The battery number comes from the low
 * byte of the handle (0x1600 is battery 1), and the piece part id is the string that the first
 * OEM-specific byte points to.
 */
using System;
using System.Text;
using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// SMBIOS portable battery table
    /// </summary>
    public class SmbiosTablePortableBattery : SmbiosTable, IBatteryInformation
    {
        #region Private data
        private const byte TYPE_PORTABLE_BATTERY = 22;
        private const int BATTERY_HANDLE_NUMBER_MASK = 0x00FF;

        private string _location = string.Empty;
        private string _manufacturer = string.Empty;
        private string _manufactureDate = string.Empty;
        private string _serialNumber = string.Empty;
        private string _deviceName = string.Empty;
        private string _deviceChemistry = string.Empty;
        private string _piecePartId = string.Empty;
        private int _designCapacity;
        private int _designVoltage;
        private int _maximumErrorInBatteryData;
        private int _designCapacityMultiplier;
        #endregion

        #region Public members
        /// <summary>Location of the battery</summary>
        public string Location { get { return _location; } }

        /// <summary>Manufacturer of the battery</summary>
        public string Manufacturer { get { return _manufacturer; } }

        /// <summary>Manufacture date</summary>
        public string ManufactureDate { get { return _manufactureDate; } }

        /// <summary>Serial number</summary>
        public string SerialNumber { get { return _serialNumber; } }

        /// <summary>Device name</summary>
        public string DeviceName { get { return _deviceName; } }

        /// <summary>Device chemistry</summary>
        public string DeviceChemistry { get { return _deviceChemistry; } }

        /// <summary>Design capacity in mWh</summary>
        public int DesignCapacity { get { return _designCapacity; } }

        /// <summary>Design voltage in mV</summary>
        public int DesignVoltage { get { return _designVoltage; } }

        /// <summary>Maximum error in battery data, in percent</summary>
        public int MaximumErrorInBatteryData { get { return _maximumErrorInBatteryData; } }

        /// <summary>Multiplier of the design capacity</summary>
        public int DesignCapacityMultiplier { get { return _designCapacityMultiplier; } }

        /// <summary>One-based battery number taken from the table handle</summary>
        public int BatteryNumber { get { return (Handle & BATTERY_HANDLE_NUMBER_MASK) + 1; } }

        /// <summary>Piece part id of the battery</summary>
        public string PiecePartId { get { return _piecePartId; } }

        /// <summary>True for an active (type 22) table, false for an inactive one</summary>
        public bool IsActive { get { return Type == TYPE_PORTABLE_BATTERY; } }
        #endregion

        #region Constructors and overrides
        /// <summary>
        /// SmbiosTablePortableBattery constructor
        /// </summary>
        public SmbiosTablePortableBattery() : base()
        {
        }

        /// <summary>
        /// Get data formatted in to string table format
        /// </summary>
        /// <returns>String containing formatted output</returns>
        protected override string FormattedAreaToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Battery {0}: {1} {2} {3}", BatteryNumber, Manufacturer, DeviceName, SerialNumber));
            return sb.ToString();
        }

        /// <summary>
        /// Parse the portable battery table
        /// </summary>
        /// <param name="smbiosDataBuffer">Raw Smbios bytes</param>
        /// <param name="offset">Byte offset</param>
        /// <returns>Byte offeset of the next table</returns>
        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            int newOffset = base.Parse(smbiosDataBuffer, offset);

            SMBIOS_TABLE_PORTABLE_BATTERY tableData = Utilities.ByteMapper.BytesToStruct<SMBIOS_TABLE_PORTABLE_BATTERY>(smbiosDataBuffer, offset);

            _location = GetString(tableData.LocationStringIndex);
            _manufacturer = GetString(tableData.ManufacturerStringIndex);
            _manufactureDate = GetString(tableData.ManufactureDateStringIndex);
            _serialNumber = GetString(tableData.SerialNumberStringIndex);
            _deviceName = GetString(tableData.DeviceNameStringIndex);
            _deviceChemistry = GetString(tableData.SbdsDeviceChemistryStringIndex);
            _designCapacity = tableData.DesignCapacity;
            _designVoltage = tableData.DesignVoltage;
            _maximumErrorInBatteryData = tableData.MaximumErrorInBatteryData;
            _designCapacityMultiplier = tableData.DesignCapacityMultiplier;
            _piecePartId = GetString(tableData.OemSpecific1);

            return newOffset;
        }
        #endregion

        #region Private methods
        private string GetString(byte index)
        {
            return index < Strings.Count ? Strings[index] : string.Empty;
        }
        #endregion
    }
}
