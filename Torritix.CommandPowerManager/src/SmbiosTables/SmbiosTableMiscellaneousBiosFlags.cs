/*
 * Miscellaneous BIOS flags table, SMBIOS type 177 (0xB1). The first flags word holds the
 * MiscellaneousBiosFeatureEnum bits (ACPI-WMI support, keyboard illumination and others).
 */
using System;
using System.Text;
using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// SMBIOS miscellaneous BIOS flags table
    /// </summary>
    public class SmbiosTableMiscellaneousBiosFlags : SmbiosTable
    {
        #region Private data
        private MiscellaneousBiosFeatureEnum _features;
        #endregion

        #region Public members
        /// <summary>Feature bits of the first flags word</summary>
        public MiscellaneousBiosFeatureEnum Features { get { return _features; } }

        /// <summary>
        /// Tells whether a feature bit is set
        /// </summary>
        /// <param name="feature">Feature to test</param>
        /// <returns>True when the BIOS reports the feature</returns>
        public bool IsFeatureSupported(MiscellaneousBiosFeatureEnum feature)
        {
            return (_features & feature) == feature;
        }
        #endregion

        #region Constructors and overrides
        /// <summary>
        /// SmbiosTableMiscellaneousBiosFlags constructor
        /// </summary>
        public SmbiosTableMiscellaneousBiosFlags() : base()
        {
        }

        /// <summary>
        /// Get data formatted in to string table format
        /// </summary>
        /// <returns>String containing formatted output</returns>
        protected override string FormattedAreaToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Features: 0x{0:X4}", (ushort)Features));
            return sb.ToString();
        }

        /// <summary>
        /// Parse the miscellaneous BIOS flags table
        /// </summary>
        /// <param name="smbiosDataBuffer">Raw Smbios bytes</param>
        /// <param name="offset">Byte offset</param>
        /// <returns>Byte offeset of the next table</returns>
        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            int newOffset = base.Parse(smbiosDataBuffer, offset);

            SMBIOS_TABLE_MISCELLANEOUS_BIOS_FLAGS tableData = Utilities.ByteMapper.BytesToStruct<SMBIOS_TABLE_MISCELLANEOUS_BIOS_FLAGS>(smbiosDataBuffer, offset);
            _features = (MiscellaneousBiosFeatureEnum)tableData.Flags0;

            return newOffset;
        }
        #endregion
    }
}
