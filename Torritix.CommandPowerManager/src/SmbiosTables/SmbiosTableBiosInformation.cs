/*
 * Decodes the SMBIOS type 0 table that describes the system firmware. After SmbiosTable.Parse has
 * read the header and collected the strings, Parse maps BiosInfoStruct from the table's starting
 * offset and copies its fields. It resolves vendor, version and release date through their byte
 * indexes into Strings. The decoded values are kept in public properties, and
 * FormattedAreaToString adds vendor, version and release date to the base ToString output.
 */
using System;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// Table Type 0: BIOSInformation
    /// </summary>
    public class SmbiosTableBiosInformation : SmbiosTable
    {
        /// <summary>
        /// SM BIOS Information Structure, Used from the System BIOS Reference Specification.
        /// Section 3: Types of Structures, 3.1 Type 0-BIOS Information (pg 16)
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BiosInfoStruct
        {
            /// <summary>
            /// Sequential layout with Pack = 1 places each field directly after the previous one
            /// with no padding. The struct therefore follows the table byte for byte: the header
            /// first, then the fields in table order, with BiosCharacteristics read as an 8-byte
            /// value.
            /// </summary>
            public Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_HEADER Header;
            /// <summary>
            /// The three string fields hold 1-based indexes into the table's strings. They are
            /// resolved in Parse, where an index of 0 gives the empty slot 0 of Strings.
            /// </summary>
            public byte VendorStringIndex;
            public byte BiosVersionStringIndex;
            public ushort BiosStartingAddressSegment;
            public byte BiosReleaseDataStringIndex;
            public byte BiosRomSize;
            public UInt64 BiosCharacteristics;
            public ushort BiosCharacteristicsExtensionBytes;
            public byte BiosMajorRelease;
            public byte BiosMinorRelease;
            public byte EmbeddedControllerFirmwareMajorRelease;
            public byte EmbeddedControllerFirmwareMinorRelease;
        };



        /// <summary>
        /// Gets the Vendor name
        /// </summary>
        public string Vendor
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS version number
        /// </summary>
        public string BiosVersion
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS starting address segment
        /// </summary>
        public UInt16 BiosStartingAddressSegment
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS release data
        /// </summary>
        public string BiosReleaseDate
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS ROM size
        /// </summary>
        public byte BiosRomSize
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS characterisitcs
        /// </summary>
        public UInt64 BiosCharacteristics
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS characterisitcs extension bytes
        /// </summary>
        public UInt16 BiosCharacteristicExtensionBytes
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS major release
        /// </summary>
        public byte BiosMajorRelease
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the BIOS miinor release
        /// </summary>
        public byte BiosMinorRelease
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the embedded controller firmware major release
        /// </summary>
        public byte EmbeddedControllerFirmwareMajorRelease
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the embedded controller firmware minor release
        /// </summary>
        public byte EmbeddedControllerFirmwareMinorRelease
        {
            get;
            set;
        }



        /// <summary>
        /// Constructor
        /// </summary>
        public SmbiosTableBiosInformation() : base()
        {
        }


        /// <summary>
        /// Get formatted information
        /// </summary>
        /// <returns>String containing formatted output (for dump purposes)</returns>
        protected override string FormattedAreaToString()
        {
            // Only the three string fields are printed; the numeric fields are available through
            // the properties alone.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("Vendor: " + Vendor + Environment.NewLine);
            sb.Append("BIOS Verson: " + BiosVersion + Environment.NewLine);
            sb.Append("BIOS Release Date: " + BiosReleaseDate + Environment.NewLine);

            return sb.ToString();
        }


        /// <summary>
        /// Parse the SMBios BIOS information table
        /// </summary>
        /// <param name="smbiosData">SMBios binary data</param>
        /// <param name="offset">Starting offset</param>
        /// <returns>Next structure location</returns>
        public override int Parse(byte[] smbiosData, int offset)
        {
            // First parse the table header
            int newoffsetForNextTable = base.Parse(smbiosData, offset);

            // Type 0 structure
            // Byte 0 Type
            // Byte 1 Length. Since length should at least be 18 bytes, it will 
            // include character NULLs
            BiosInfoStruct tableData =
                Utilities.ByteMapper.BytesToStruct<BiosInfoStruct>(smbiosData, offset);


            // Copy the string fields
            Vendor = Strings[tableData.VendorStringIndex];
            // An index past the strings found makes the List indexer throw
            // ArgumentOutOfRangeException. This happens after base.Parse has already succeeded, so
            // the header values and strings are set by then.
            BiosVersion = Strings[tableData.BiosVersionStringIndex];
            BiosReleaseDate = Strings[tableData.BiosReleaseDataStringIndex];

            // Copy the rest of the fields
            BiosMajorRelease = tableData.BiosMajorRelease;
            // The release numbers are copied as raw bytes and are not combined into a version
            // string.
            BiosMinorRelease = tableData.BiosMinorRelease;

            BiosRomSize = tableData.BiosRomSize;
            BiosCharacteristics = tableData.BiosCharacteristics;
            BiosCharacteristicExtensionBytes = tableData.BiosCharacteristicsExtensionBytes;
            EmbeddedControllerFirmwareMajorRelease = tableData.EmbeddedControllerFirmwareMajorRelease;
            EmbeddedControllerFirmwareMinorRelease = tableData.EmbeddedControllerFirmwareMinorRelease;
            BiosStartingAddressSegment = tableData.BiosStartingAddressSegment;

            // The returned offset comes from base.Parse, so the caller's walk to the next table is
            // not affected by the fields read here.
            return newoffsetForNextTable;
        }

    }
}
