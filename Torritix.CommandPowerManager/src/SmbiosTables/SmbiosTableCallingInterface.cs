/*
 * Calling interface table, SMBIOS type 218 (0xDA). It tells which classes of calls the BIOS calling
 * interface serves: SupportedCommands holds one bit per class (0x100 for class 8, the battery class).
 */
using System;
using System.Text;
using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// SMBIOS calling interface table
    /// </summary>
    public class SmbiosTableCallingInterface : SmbiosTable
    {
        #region Private data
        private uint _supportedCommands;
        #endregion

        #region Public members
        /// <summary>Bit mask of the supported call classes</summary>
        public uint SupportedCommands { get { return _supportedCommands; } }

        /// <summary>
        /// Tells whether a call class is served
        /// </summary>
        /// <param name="callClass">Class number of the calling interface</param>
        /// <returns>True when the class bit is set</returns>
        public bool IsClassSupported(int callClass)
        {
            return callClass < 32 && (_supportedCommands & (1u << callClass)) != 0;
        }
        #endregion

        #region Constructors and overrides
        /// <summary>
        /// SmbiosTableCallingInterface constructor
        /// </summary>
        public SmbiosTableCallingInterface() : base()
        {
        }

        /// <summary>
        /// Get data formatted in to string table format
        /// </summary>
        /// <returns>String containing formatted output</returns>
        protected override string FormattedAreaToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Supported commands: 0x{0:X8}", SupportedCommands));
            return sb.ToString();
        }

        /// <summary>
        /// Parse the calling interface table
        /// </summary>
        /// <param name="smbiosDataBuffer">Raw Smbios bytes</param>
        /// <param name="offset">Byte offset</param>
        /// <returns>Byte offeset of the next table</returns>
        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            int newOffset = base.Parse(smbiosDataBuffer, offset);

            SMBIOS_TABLE_CALLING_INTERFACE tableData = Utilities.ByteMapper.BytesToStruct<SMBIOS_TABLE_CALLING_INTERFACE>(smbiosDataBuffer, offset);
            _supportedCommands = tableData.SupportedCommands;

            return newOffset;
        }
        #endregion
    }
}
