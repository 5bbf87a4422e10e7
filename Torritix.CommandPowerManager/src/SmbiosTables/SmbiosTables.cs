/*
 * Parses a buffer of back-to-back SMBIOS structures into typed records keyed by handle.
 * ParseSmbiosTables reads each structure header and picks a table class by header type, splitting
 * type 126 by length and handle bits. It then lets that object's Parse consume the structure and
 * return the offset of the next one. Each typed class calls base.Parse first, then lays a packed
 * struct over the same start offset to copy fixed fields, resolves string indexes through Strings,
 * and derives extra values afterward. Any exception stops the walk, and the tables found so far
 * are returned.
 */
namespace Torritix.CommandPowerManager.SmbiosTables
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;
    using Torritix.CommandPowerManager.AcpiWmi;
    using Torritix.CommandPowerManager.Utilities;

    #endregion

    /// <summary>
    /// Holds only the dispatcher; the per-type classes below do the byte work, and each one returns
    /// the offset where the next structure begins.
    /// </summary>
    public static class SmbiosTableParser
    {
        #region Constants

        /// <summary>
        /// Minimum header Length, 26 bytes, that a type 126 structure must declare before it is
        /// treated as a battery record.
        /// </summary>
        private const int BATTERY_TABLE_MIN_SIZE = 0x1A;
        private const int BATTERY_INVALID_HANDLE = 0xFFFF;
        /// <summary>
        /// Used as a bit mask, not a lower bound: a handle qualifies when bits 0x1000, 0x0400 and
        /// 0x0200 are all set, so 0x1600, 0x1601 and 0x17FF pass while 0x1400 and 0x0600 do not.
        /// </summary>
        private const int BATTERY_BASE_SMB_HANDLE = 0x1600;

        #endregion

        #region Public Functions

        /// <summary>
        ///     This function parses the SMBIOS structure stored in the byte array passed in.
        ///     This structure is supposed to be exactly what is returned by a call to GetSmbiosData, so
        ///     if passing in the result of this function over the wire, please expect that that array for
        ///     for result data will be one byte smaller than what the other GetSmbiosData call returns
        /// </summary>
        /// <param name="rawSmbiosDataBuffer">The array of smbios table data to be parsed into useable structures.</param>
        /// <returns>
        ///     A dictionary of SmbiosTable objects, keyed off the Handle value of each SmbiosTable is passed in when the
        ///     parse operation completes correctly.
        ///     If any exception occurs, the construction of this dictionary will be terminated and it will be returned in its
        ///     current state.
        /// </returns>
        public static Dictionary<int, SmbiosTable> ParseSmbiosTables(byte[] rawSmbiosDataBuffer)
        {
            // Start of the current structure; each iteration replaces it with the value the chosen
            // table's Parse returns, so the loop relies on Parse moving it forward.
            var offset = 0;
            // Keyed by structure handle, so a later structure with the same handle replaces the
            // earlier one.
            var tables = new Dictionary<int, SmbiosTable>();

            // A null buffer throws at the Length read inside this try, so the caller gets an empty
            // dictionary and a log entry rather than an exception.
            try
            {
                // Stops once one byte or fewer remain; for example, a 100-byte buffer is walked
                // while offset is at most 98.
                while (offset < (rawSmbiosDataBuffer.Length - 1))
                {
                    SmbiosTable table;

                    // Only the header is read here, to choose the class; the table's own Parse
                    // rereads the full structure from the same offset.
                    var smbiosTableHeader = ByteMapper.BytesToStruct<SMBIOS_TABLE_HEADER>(rawSmbiosDataBuffer, offset);
                    switch (smbiosTableHeader.Type)
                    {
                        case (byte)SmbiosTableTypeEnum.BiosInformation: // BIOS Information
                            table = new SmbiosTableBiosInformation();
                            break;
                        case (byte)SmbiosTableTypeEnum.SystemInformation: // System Information
                            table = new SmbiosTableSystemInformation();
                            break;
                        case (byte)SmbiosTableTypeEnum.EnclosureOrChassisType: // System Enclosure Chassis Type
                            table = new SmbiosTableSystemEnclosureChassisType();
                            break;
                        case (byte)SmbiosTableTypeEnum.RevisionsAndIds: //0xD0-Torritix Revisions and IDs
                            table = new SmbiosTableRevisionsAndIds();
                            break;
                        case (byte)SmbiosTableTypeEnum.OemStrings: // 0x0B-OEM String
                            table = new SmbiosTableOemStrings();
                            break;
                        case (byte)SmbiosTableTypeEnum.PortableBattery: // 0x16-Portable Battery
                            table = new SmbiosTablePortableBattery();
                            break;
                        

                        case (byte)SmbiosTableTypeEnum.InactiveTable: //0x7E-Inactive
                            // Some systems return Battery Status info in a type 126 table. When the table is large enough and
                            // its handle lies in the SMBIOS BATTERY_BASE_SMB_HANDLE range, it is parsed as Portable Battery.
                            // All other type 126 tables are parsed using the generic SmbiosTable.
                            if (((smbiosTableHeader.Length >= BATTERY_TABLE_MIN_SIZE) &&
                                 (BATTERY_BASE_SMB_HANDLE == (smbiosTableHeader.Handle & BATTERY_BASE_SMB_HANDLE))))
                            {
                                // For example, Length 0x1A with handle 0x1603 takes this branch;
                                // the same handle with Length 0x19, or handle 0x1400 with any
                                // length, falls to the generic table.
                                table = new SmbiosTablePortableBattery();        
                            }      
                            else
                            {
                                table = new SmbiosTable();
                            }
                            break;
                       
                        case (byte)SmbiosTableTypeEnum.MiscellaneousBiosFlags: // 0xB1-Misc. BIOS Flags
                            table = new SmbiosTableMiscellaneousBiosFlags();
                            break;
                        case (byte)SmbiosTableTypeEnum.CallingInterface:// 0xDA-Calling Interface
                            {

                                table = new SmbiosTableCallingInterface();
                                break;
                            }
                        // Unlisted types still get a generic table, so the walk can step past them
                        // and they still land in the dictionary.
                        default:
                            table = new SmbiosTable(); //we shouldn't be looking at most of these...
                            break;
                    }

                    // The returned offset is taken as the start of the next structure, and the
                    // handle is read only after Parse has filled the object.
                    offset = table.Parse(rawSmbiosDataBuffer, offset);
                    // Note: This adds generic SMBIOS tables to the dictionary as well.
                    tables[table.Handle] = table;

                }
            }
             catch (Exception e)
            {
                // Everything added before the failure stays in the dictionary; the structure being
                // parsed when the exception was thrown is not added.
                Logger.TryWriteLogText("An exception was thrown.", e, "SYS-STP1", EventLogEntryType.Error);
            }

            // May be partial after a logged exception, or empty for an empty or one-byte buffer.
            return tables;
        }

        #endregion
    }

    /// <summary>
    /// Nine 16-bit token values laid out immediately after the structure header, copied as they are
    /// with no interpretation.
    /// </summary>
    public class SmbiosTableProbeCustomization : SmbiosTable
    {
        #region Attributes/Properties

        public ushort PresentReadingToken { get; set; }
        public ushort ReferenceReadingToken { get; set; }
        public ushort PresentStatusToken { get; set; }
        public ushort UpperNoncriticalThresholdToken { get; set; }
        public ushort LowerNoncriticalThresholdToken { get; set; }
        public ushort UpperCriticalThresholdToken { get; set; }
        public ushort LowerCriticalThresholdToken { get; set; }
        public ushort ReenableAlertsToken { get; set; }
        public ushort Reserved { get; set; }

        #endregion

        #region Constructor

        public SmbiosTableProbeCustomization() { }

        #endregion

        #region Public Functions

        /// <summary>
        /// Prints each token as four upper-case hex digits, one per line; for example, 0x00AB
        /// becomes 00AB.
        /// </summary>
        protected override string FormattedAreaToString()
        {
            var sb = new StringBuilder();
            sb.Append("Present Reading Token: " + PresentReadingToken.ToString("X4") + Environment.NewLine);
            sb.Append("Reference Reading Token : " + ReferenceReadingToken.ToString("X4") + Environment.NewLine);
            sb.Append("Present Status Token: " + PresentStatusToken.ToString("X4") + Environment.NewLine);
            sb.Append("Upper Noncritical Threshold Token: " + UpperNoncriticalThresholdToken.ToString("X4") + Environment.NewLine);
            sb.Append("Lower Noncritical Threshold Token: " + LowerNoncriticalThresholdToken.ToString("X4") + Environment.NewLine);
            sb.Append("Upper Critical Threshold Token: " + UpperCriticalThresholdToken.ToString("X4") + Environment.NewLine);
            sb.Append("Lower Critical Threshold Token: " + LowerCriticalThresholdToken.ToString("X4") + Environment.NewLine);
            sb.Append("Re-enable Alerts Token: " + ReenableAlertsToken.ToString("X4") + Environment.NewLine);
            sb.Append("Reserved: " + Reserved.ToString("X4") + Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        ///     This structure defines the layout of an instance of SmbiosTableProbeCustomization. This structure is
        ///     used when parsing the raw bytes in an instance of SmbiosTableProbeCustomization
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ProbeTokensStruct
        {
            #region Fields

            /// <summary>
            /// Putting the header first makes the token fields start right after it, because Pack =
            /// 1 removes any padding; the nine ushorts then take 18 bytes.
            /// </summary>
            public SMBIOS_TABLE_HEADER Header;
            public ushort PresentReadingToken;
            public ushort ReferenceReadingToken;
            public ushort PresentStatusToken;
            public ushort UpperNoncriticalThresholdToken;
            public ushort LowerNoncriticalThresholdToken;
            public ushort UpperCriticalThresholdToken;
            public ushort LowerCriticalThresholdToken;
            public ushort ReenableAlertsToken;
            public ushort Reserved;

            #endregion
        } ;

        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            // The base parse runs first and supplies the returned offset; the struct is then read
            // from the same start offset, so field positions count from the structure start, not
            // from newOffset.
            var newOffset = base.Parse(smbiosDataBuffer, offset);
            var data = ByteMapper.BytesToStruct<ProbeTokensStruct>(smbiosDataBuffer, offset);

            PresentReadingToken = data.PresentReadingToken;
            ReferenceReadingToken = data.ReferenceReadingToken;
            PresentStatusToken = data.PresentStatusToken;
            UpperNoncriticalThresholdToken = data.UpperNoncriticalThresholdToken;
            LowerNoncriticalThresholdToken = data.LowerNoncriticalThresholdToken;
            UpperCriticalThresholdToken = data.UpperCriticalThresholdToken;
            LowerCriticalThresholdToken = data.LowerCriticalThresholdToken;
            ReenableAlertsToken = data.ReenableAlertsToken;
            Reserved = data.Reserved;

            return newOffset;
        }

        #endregion
    }

    /// <summary>
    /// Type 208 structure: revision bytes, a system ID with an extension word, two date strings
    /// referenced by index, and a properties word whose low bit becomes EnergySmart.
    /// </summary>
    public class SmbiosTableRevisionsAndIds : SmbiosTable
    {
        #region Attributes/Properties

        /// <summary>
        ///     This structure defines the layout of an instance of SmbiosTableRevisionsAndIds. This structure is
        ///     used when parsing the raw bytes in an instance of SmbiosTableRevisionsAndIds
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct RevisionsAndIds
        {
            #region Fields

            /// <summary>
            /// Pack = 1 keeps the layout byte-exact: the byte fields follow the header directly,
            /// and SystemIdExtension and SystemProperties are unaligned 16-bit values.
            /// </summary>
            public SMBIOS_TABLE_HEADER Header;
            public byte MajorRevision;
            public byte MinorRevision;
            public byte SystemId;
            public byte HardwareRevision;
            public ushort SystemIdExtension;
            /// <summary>
            /// These two are string-set indexes, not dates; SetPropertyValuesFromSmbiosBuffer
            /// resolves them through Strings.
            /// </summary>
            public byte ManufactureDateStringIndex;
            public byte FirstPowerOnDateStringIndex;
            public byte SystemRevision;
            public byte SystemFamily;
            public ushort SystemProperties;

            #endregion
        };

        /// <summary>
        ///     Re-publication of revision field.
        /// </summary>
        public Int32 MajorRevision { get; protected set; }

        /// <summary>
        ///     Re-publication of revision field.
        /// </summary>
        public Int32 MinorRevision { get; protected set; }

        /// <summary>
        /// After Parse this may hold the 16-bit extension instead of the raw byte; see the 0xFE
        /// case in Parse.
        /// </summary>
        public Int32 TorritixSystemId { get; protected set; }
        public Int32 TorritixHardwareRevision { get; protected set; }
        public Int32 TorritixSystemIdExtension { get; protected set; }
        public string ManufactureDate { get; protected set; }
        public string FirstPowerOnDate { get; protected set; }
        public Int32 SystemRevision { get; protected set; }
        public Int32 SystemFamily { get; protected set; }
        public Int32 SystemProperties { get; protected set; }
        /// <summary>
        /// Derived from bit 0 of SystemProperties rather than read directly from the buffer.
        /// </summary>
        public bool EnergySmart { get; protected set; }

        #endregion

        #region Constructor

        public SmbiosTableRevisionsAndIds() { }

        #endregion

        #region Public Functions

        protected override string FormattedAreaToString()
        {
            var sb = new StringBuilder();
            sb.Append("Major Revision: " + MajorRevision + Environment.NewLine);
            sb.Append("Minor Revision: " + MinorRevision + Environment.NewLine);
            // X4 pads to four digits, so a byte ID of 0xFE prints as 0x00FE and an
            // extension-derived ID of 0x0A1B prints as 0x0A1B.
            sb.Append("Torritix System ID: 0x" + TorritixSystemId.ToString("X4") + Environment.NewLine);
            sb.Append("Torritix Hardware Revision: " + TorritixHardwareRevision + Environment.NewLine);
            sb.Append("Torritix System ID Extension: 0x" + TorritixSystemIdExtension.ToString("X4") + Environment.NewLine);
            sb.Append("Manufacture Date: " + ManufactureDate + Environment.NewLine);
            sb.Append("First Power-On Date: " + FirstPowerOnDate + Environment.NewLine);
            sb.Append("System Revision: " + SystemRevision + Environment.NewLine);
            sb.Append("System Family: " + SystemFamily + Environment.NewLine);
            sb.Append("System Properties: 0x" + SystemProperties.ToString("X4") + Environment.NewLine);
            sb.Append("Energy Smart: " + EnergySmart + Environment.NewLine);

            return sb.ToString();
        }

        private void SetPropertyValuesFromSmbiosBuffer(byte[] smbiosDataBuffer, int bufferOffset)
        {
            // Parse calls this after base.Parse; the two date properties are looked up in Strings
            // by their raw index bytes rather than read from the buffer.
            var dataStruct = ByteMapper.BytesToStruct<RevisionsAndIds>(smbiosDataBuffer, bufferOffset);

            MajorRevision = dataStruct.MajorRevision;
            MinorRevision = dataStruct.MinorRevision;
            TorritixSystemId = dataStruct.SystemId;
            TorritixHardwareRevision = dataStruct.HardwareRevision;
            TorritixSystemIdExtension = dataStruct.SystemIdExtension;
            ManufactureDate = Strings[dataStruct.ManufactureDateStringIndex];
            FirstPowerOnDate = Strings[dataStruct.FirstPowerOnDateStringIndex];
            SystemRevision = dataStruct.SystemRevision;
            SystemFamily = dataStruct.SystemFamily;
            SystemProperties = dataStruct.SystemProperties;
        }

        public override int Parse(byte[] smbiosData, int offset)
        {
            var newOffset = base.Parse(smbiosData, offset);
            SetPropertyValuesFromSmbiosBuffer(smbiosData, offset);
            // A system ID byte of 0xFE with a nonzero extension switches to the extension: ID 0xFE
            // with extension 0x0A1B gives TorritixSystemId 0x0A1B, while extension 0 leaves it at
            // 0xFE. This check must follow the struct copy, which overwrites both values.
            if (TorritixSystemId == 0xfe && TorritixSystemIdExtension != 0)
            {
                TorritixSystemId = TorritixSystemIdExtension;
            }
            // Only bit 0 counts: SystemProperties 0x0003 gives true and 0x0002 gives false.
            EnergySmart = (SystemProperties & 0x0001) == 0x0001;

            return newOffset;
        }

        #endregion
    }

    /// <summary>
    /// Type 1 structure: four identity strings, a 16-byte UUID, a wake-up code and two more
    /// strings. The UUID is also exposed as a Guid and the wake-up code as an enum.
    /// </summary>
    public class SmbiosTableSystemInformation : SmbiosTable
    {
        #region Constants

        /// <summary>
        /// Sizes the Uuid array; the two 8-byte halves read from the struct fill it exactly.
        /// </summary>
        private const int BYTES_IN_UUID = 16;

        #endregion

        #region Enums

        /// <summary>
        ///     An instance of this type represents the relative offsets of certain bytes in an instance of SmbiosTableSystemInformation
        /// </summary>
        private enum TableOffsets
        {
            /// <summary>
            /// Byte positions from the structure start; they agree with SystemInfoStruct when the
            /// header takes the first four bytes, so the 16 UUID bytes span 8 to 23 and the wake-up
            /// code sits at 24.
            /// </summary>
            ManufacturerOffset = 4,
            ProductNameOffset = 5,
            VersionOffset = 6,
            SerialNumberOffset = 7,
            UuidOffset = 8,
            WakeUpTypeOffset = 24,
            SkuNumberOffset = 25,
            FamilyOffset = 26
        }

        /// <summary>
        /// Members take the values 0 through 8 in declaration order, so Parse can cast the raw
        /// wake-up byte directly; for example, 6 maps to Power_Switch and 8 to AC_Power_Restored.
        /// </summary>
        public enum SystemWakeUpType
        {
            Reserved,
            Other,
            Unknown,
            APM_Timer,
            Modem_Ring,
            LAN_Remote,
            Power_Switch,
            PCI_PME_Number,
            AC_Power_Restored
        } ;

        #endregion

        #region Attributes/Properties

        /// <summary>
        ///     This structure defines the layout of an instance of SmbiosTableSystemInformation. This structure is
        ///     used when parsing the raw bytes in an instance of SmbiosTableSystemInformation
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SystemInfoStruct
        {
            #region Fields

            public SMBIOS_TABLE_HEADER Header;
            public byte ManufacturerStringIndex;
            public byte ProductNameStringIndex;
            public byte VersionStringIndex;
            public byte SerialNumberStringIndex;
            /// <summary>
            /// The UUID is read as two 64-bit halves and turned back into bytes in
            /// SetPropertyValuesFromSmbiosBuffer.
            /// </summary>
            public ulong UuidQword1;
            public ulong UuidQword2;
            public byte WakeUpType;
            public byte SkuNumberStringIndex;
            public byte FamilyStringIndex;

            #endregion
        }

        ;

        public string Manufacturer { get; protected set; }

        public string ProductName { get; protected set; }

        public string Version { get; protected set; }

        public string SerialNumber { get; protected set; }

        public Byte[] Uuid { get; protected set; }

        public Byte WakeUpType { get; protected set; }

        public string SkuNumber { get; protected set; }

        public string Family { get; protected set; }

        public SystemWakeUpType WakeUpTypeEnum { get; protected set; }

        /// <summary>
        /// Built in Parse from the text of GetUuidString, so it stays Guid.Empty until the object
        /// has been parsed.
        /// </summary>
        public Guid UuidAsGuid { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Allocates Uuid up front so that formatting an unparsed object does not index a null
        /// array.
        /// </summary>
        public SmbiosTableSystemInformation()
        {
            Uuid = new Byte[BYTES_IN_UUID];
            WakeUpTypeEnum = SystemWakeUpType.Unknown;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Writes the first three groups with their bytes reversed and the last two in stored
        /// order, treating the first three fields as little-endian. Bytes 00 11 22 33 44 55 66 77
        /// 88 99 AA BB CC DD EE FF give {33221100-5544-7766-8899-AABBCCDDEEFF}.
        /// </summary>
        private string GetUuidString()
        {
            var result = new StringBuilder();
            result.Append("{");
            result.Append(Uuid[3].ToString("X2"));
            result.Append(Uuid[2].ToString("X2"));
            result.Append(Uuid[1].ToString("X2"));
            result.Append(Uuid[0].ToString("X2"));
            result.Append("-");
            result.Append(Uuid[5].ToString("X2"));
            result.Append(Uuid[4].ToString("X2"));
            result.Append("-");
            result.Append(Uuid[7].ToString("X2"));
            result.Append(Uuid[6].ToString("X2"));
            result.Append("-");
            result.Append(Uuid[8].ToString("X2"));
            result.Append(Uuid[9].ToString("X2"));
            result.Append("-");
            result.Append(Uuid[10].ToString("X2"));
            result.Append(Uuid[11].ToString("X2"));
            result.Append(Uuid[12].ToString("X2"));
            result.Append(Uuid[13].ToString("X2"));
            result.Append(Uuid[14].ToString("X2"));
            result.Append(Uuid[15].ToString("X2"));
            result.Append("}");

            return result.ToString();
        }

        protected override string FormattedAreaToString()
        {
            var sb = new StringBuilder();
            sb.Append("Manufacturer: " + Manufacturer + Environment.NewLine);
            sb.Append("Product Name: " + ProductName + Environment.NewLine);
            sb.Append("Version: " + Version + Environment.NewLine);
            sb.Append("Serial Number: " + SerialNumber + Environment.NewLine);
            sb.Append("UUID: " + GetUuidString() + Environment.NewLine);
            sb.Append("Wake Up Type: " + WakeUpType + " (" + WakeUpTypeEnum + ")" + Environment.NewLine);
            sb.Append("SKU Number: " + SkuNumber + Environment.NewLine);
            sb.Append("Family: " + Family + Environment.NewLine);
            // Guid formatting prints lower-case hex without braces, unlike the UUID line above,
            // though both show the same value.
            sb.Append("UuidAsGuid: " + UuidAsGuid + Environment.NewLine);

            return sb.ToString();
        }

        private void SetPropertyValuesFromSmbiosBuffer(byte[] smbiosDataBuffer, int bufferOffset)
        {
            var dataStruct = ByteMapper.BytesToStruct<SystemInfoStruct>(smbiosDataBuffer, bufferOffset);
            Manufacturer = Strings[dataStruct.ManufacturerStringIndex];
            ProductName = Strings[dataStruct.ProductNameStringIndex];
            Version = Strings[dataStruct.VersionStringIndex];
            SerialNumber = Strings[dataStruct.SerialNumberStringIndex];
            // A fresh array on each parse, so a reference to an earlier Uuid array is not altered.
            Uuid = new Byte[BYTES_IN_UUID];

            // BitConverter follows the machine's byte order; on a little-endian machine these
            // bytes come out in the order they had in the buffer.
            var convertedBytes = BitConverter.GetBytes(dataStruct.UuidQword1);
            Buffer.BlockCopy(convertedBytes, 0, Uuid, 0, convertedBytes.Length);
            convertedBytes = BitConverter.GetBytes(dataStruct.UuidQword2);
            // The second half goes to index 8, the length of the first copy, filling bytes 8 to
            // 15.
            Buffer.BlockCopy(convertedBytes, 0, Uuid, convertedBytes.Length, convertedBytes.Length);

            WakeUpType = dataStruct.WakeUpType;
            SkuNumber = Strings[dataStruct.SkuNumberStringIndex];
            Family = Strings[dataStruct.FamilyStringIndex];
        }

        public override int Parse(byte[] smbiosData, int offset)
        {
            var newOffset = base.Parse(smbiosData, offset);
            SetPropertyValuesFromSmbiosBuffer(smbiosData, offset);

            // set some artificial values based on the raw parsed information.

            // Most wake up types will be in this range
            if ((WakeUpType >= 0) && (WakeUpType <= (byte)SystemWakeUpType.AC_Power_Restored))
            {
                // Reached only for codes 0 to 8; larger codes keep the previous enum value, which
                // is Unknown on a fresh object.
                WakeUpTypeEnum = (SystemWakeUpType) WakeUpType;
            }

            // Parsing the hex text back reverses the same three groups, so
            // UuidAsGuid.ToByteArray() returns the bytes of Uuid unchanged.
            UuidAsGuid = new Guid(GetUuidString());

            return newOffset;
        }

        #endregion
    }
}
