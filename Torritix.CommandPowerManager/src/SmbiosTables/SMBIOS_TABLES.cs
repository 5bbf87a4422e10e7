/*
 * Parses SMBIOS structures out of a raw firmware byte buffer, one table per call.
 * SmbiosTable.Parse reads the fixed header at the given offset, collects the null-terminated text
 * strings that follow the formatted area, keeps a copy of the whole table, and returns the offset
 * where the next table begins. A caller walks a buffer by passing each returned offset into the
 * next Parse. The derived classes call base.Parse first, then map their own layout from the same
 * starting offset and resolve byte string indexes through Strings, whose slot 0 is an empty
 * string. ToString joins the header lines, the subclass text from FormattedAreaToString and the
 * collected strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// This class contains the various SMBIOS tables as defined in the SMBIOS 2.1 specification
    /// </summary>
    public class SmbiosTable
    {
        /// <summary>
        /// Stores the table type of the table. Table type is 0 for BIOS table and 1 for System table, and so on
        /// </summary>
        private byte _type;

        /// <summary>
        /// Length of the table as defined in the header
        /// </summary>
        private byte _length;

        /// <summary>
        /// Handle is the unique ID assigned to each SMBIOS table.
        /// </summary>
        private ushort _handle;

        /// <summary>
        /// Holds the raw table data. Raw table data is the combination of the Table Header data as well as strings, if any
        /// for the table.
        /// </summary>
        private byte[] _rawTableData;

        /// <summary>
        /// Stores the strings in the table. String index zero is always NIL (a single character string). Strings index starting from 1
        /// may contain the required information.
        /// </summary>
        private List<string> _stringArray;

        /// <summary>
        /// Table Type
        /// </summary>
        public byte Type
        {
            get
            {
                return _type;
            }
            // The setter is protected, so only Parse in this class and its subclasses assign
            // header values; outside code can read them only.
            protected set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Length of the table as defined in the header
        /// </summary>
        public byte Length
        {
            get
            {
                return _length;
            }
            protected set
            {
                _length = value;
            }
        }


        /// <summary>
        /// Handle is the unique ID assigned to each SMBIOS table.
        /// </summary>
        public ushort Handle
        {
            get
            {
                return _handle;
            }
            protected set
            {
                _handle = value;
            }
        }
        

        /// <summary>
        /// Holds the raw table data. Raw table data is the combination of the Table Header data as well as strings, if any
        /// for the table.
        /// </summary>
        public byte[] RawTableData
        {
            get
            {
                return _rawTableData;
            }
            protected set
            {
                _rawTableData = value;
            }
        }

        /// <summary>
        /// Strings in the table. String index zero is always NIL (a single character string). Strings index starting from 1
        /// may contain the required information.
        /// </summary>
        public List<string> Strings
        {
            // Returns the live list rather than a copy, so a caller that adds or removes entries
            // shifts the indexes that later string lookups in the subclasses rely on.
            get
            {
                return _stringArray;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SmbiosTable()
        {
            // Initialize seeds slot 0 of the string list, so a string index of 0 in any table
            // resolves to an empty string instead of throwing.
            Initialize();
        }

        #region Private implementation methods

        /// <summary>
        /// Initialize all variables
        /// </summary>
        private void Initialize()
        {
            _type = 0;
            _length = 0;
            _rawTableData = null;
            // Slot 0 is filled here and never by parsing. Initialize runs only from the
            // constructor, so a second Parse on the same instance appends its strings after those
            // already held.
            _stringArray = new List<string>();

            // String index zero is always NIL. These are single character strings whose only character is NIL.
            // Not to be confused with the designation NIL, which signifies no output or missing data.
            _stringArray.Add("");
        }
        #endregion

        #region Public methods


        /// <summary>
        /// Parse the table header and retrieve the table strings
        /// </summary>
        /// <param name="smbiosData">SMBIOS data</param>
        /// <param name="offset">Starting offset</param>
        /// <returns>Offset that points to the start of the next SMBIOS table</returns>
        public virtual int Parse(byte[] smbiosData, int offset)
        {
            string errorText;

            // An offset equal to the buffer length passes this check but then fails the
            // header-size check below, because any header needs at least one byte.
            if (offset > smbiosData.Length)
            {
                // Offset is out of range
                errorText = $"Offset ({offset}) out of range ({smbiosData.Length}).";

                // Each failure is logged with its own code before throwing, and the exception
                // carries the same text, so the log shows which check fired.
                Utilities.Logger.TryWriteLogText(errorText, null, "SYS-ST1");
                throw new Exception(errorText);
            }

            // Copy the start to compute the raw table length
            int startOffset = offset;

            // Get the offset + length of the table header
            int headerLengthAndOffset = Marshal.SizeOf(typeof(Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_HEADER));

            // The whole header must fit inside the buffer: with a 100-byte buffer and an H-byte
            // header, any offset above 100 - H is rejected here.
            if (offset + headerLengthAndOffset > smbiosData.Length)
            {
                // The data passed in is not even the size of an SMBIOS table header
               errorText = $"An invalid byte array (byte[]) was detected. Expecting at least {(offset + headerLengthAndOffset)} byte(s); received {smbiosData.Length} bytes.";

               Utilities.Logger.TryWriteLogText(errorText, null, "SYS-ST2");
               throw new Exception(errorText);
            }


            // Parse the header information from the byte array smbiosData, starting from the offset specified by 'offset' parameter
            Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_HEADER headerData = 
                Utilities.ByteMapper.BytesToStruct<Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_HEADER>(smbiosData, offset);


            // Assigned structured variables only if successful
            Type = headerData.Type;
            // Length in the header covers only the formatted area, not the strings, so the string
            // section begins at startOffset + Length, which is where ParseStringTable is started.
            Length  = headerData.Length;
            Handle = headerData.Handle;

            // Parse the strings
            offset = ParseStringTable(smbiosData, (startOffset + Length));


            // Get the Raw table data that includes the table header and the strings
            if (offset > (startOffset + Length))
            {
                // ParseStringTable moves at least one byte forward whenever its loop runs, so a
                // result not beyond startOffset + Length means the formatted area reached the
                // buffer's last byte or went past it. Otherwise the copy spans formatted area plus
                // strings: a table starting at 40 with Length 20 whose strings end at 75 gives a
                // 35-byte RawTableData.
                RawTableData = new byte[offset - startOffset];
                Buffer.BlockCopy(smbiosData, startOffset, RawTableData, 0, RawTableData.Length);
            }
            else
            {
                // Something must have failed earlier
                errorText = "Error in SMBIOS tables.";
                Utilities.Logger.TryWriteLogText(errorText, null, "SYS-ST3");
                throw new Exception(errorText);
            }

            // Return the new offset for the next table
            return offset;
        }


        /// <summary>
        /// This should be implemented in each of the derived classes
        /// Used for formatting the output of the "ToString" method
        /// </summary>
        /// <returns>Table info in string format</returns>
        protected virtual string FormattedAreaToString()
        {
            // The base returns null, so ToString adds nothing between the header lines and the
            // strings; subclasses override this to insert their decoded fields.
            return null;
        }


        /// <summary>
        /// Get the strings associated with the table that are pointed to by the offset
        /// </summary>
        /// <param name="smbiosData">SMBIOS data</param>
        /// <param name="offset">Starting offset</param>
        /// <returns>Offset pointing to the next group of bytes not part of the string</returns>
        private int ParseStringTable(byte[] smbiosData, int offset)
        {
            // Reads the string section as a run of null-terminated byte strings closed by one
            // extra null, and returns the offset just past that closing null.
            StringBuilder currentString = new StringBuilder();
            // nullCount counts consecutive null bytes; any text byte resets it, and the loop stops
            // at the second null in a row. Trace for 'A','B',0,'C',0,0: "AB" is added with the
            // count at 1, "C" is added with the count at 1, then the next null finds no text, the
            // count reaches 2, and the returned offset is one past the final null. An empty
            // section 0,0 adds nothing and returns offset + 2.
            int nullCount = 0;

            // Parse and get a list of strings
            // The last two characters are assumed to be two NULLS indicating the end of the string table
            while (offset < (smbiosData.Length - 1) && nullCount < 2)
            {
                // Get the 1st character that is not a NULL
                while ((offset < smbiosData.Length) && (smbiosData[offset] != 0))
                {
                    // Each byte becomes the char with the same numeric code, so every byte maps to
                    // exactly one character and no multi-byte decoding takes place.
                    currentString.Append((char)smbiosData[offset]);
                    offset++;
                    nullCount = 0;
                }

                // Strings are trimmed before storing, so leading and trailing spaces from the
                // firmware are dropped. Because slot 0 was filled at construction, the table's
                // first string lands in slot 1, matching the 1-based indexes the table fields
                // hold.
                if (currentString.Length > 0)
                {
                    // New string has been found
                    _stringArray.Add(currentString.ToString().Trim());
                    currentString.Clear();
                }
                nullCount++;

                // Move to the next byte, still expecting a NULL
                offset++;
            }


            //Return the current offset that is expected to the start of more binary data
            return offset;
        }

        /// <summary>
        /// Standard ToString implementation
        /// </summary>
        /// <returns>Table information in string format</returns>
        public override string ToString()
        {
            // Builds a text dump. Example: Type 3, Length 22 and Handle 0x1F print as "Table Type:
            // 0x03", "Table Length: 22" and "Table Handle: 0x001F".
            StringBuilder sb = new StringBuilder();

            // Header information
            sb.Append("Table Type: 0x" + Type.ToString("X2") + Environment.NewLine);
            sb.Append("Table Length: " + Length.ToString() + Environment.NewLine);
            sb.Append("Table Handle: 0x" + Handle.ToString("X4") + Environment.NewLine);
            string formattedString = FormattedAreaToString();
            if (formattedString != null)
            {
                sb.Append(formattedString);
            }

            // A count above 1 means at least one real string beyond the empty slot 0; each one is
            // printed in quotes on its own tab-indented line.
            if (Strings.Count > 1)
            {
                // Print strings, excluding the first string, which is NIL (or NULL)
                sb.Append("Strings:" + Environment.NewLine);
                for (int strIndex = 1; strIndex < Strings.Count; strIndex++)
                {
                    sb.Append("\t\"" + Strings[strIndex] + "\"" + Environment.NewLine);
                }
            }
            return sb.ToString();
        }
        #endregion
    }


    // Used from SMBIOS Reference Spec 2.7.1 System Reference Guide section 3: Types of Structures, 3.39 Type 11-OEM Strings (pg 38)
    public class SmbiosTableOemStrings : SmbiosTable
    {
        /// <summary>
        /// The number of strings in the list
        /// </summary>
        public int Count
        {
            // Count is taken from the table's own count byte and is not compared with Strings,
            // which holds the strings actually found in the section.
            get;
            set;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public SmbiosTableOemStrings() : base()
        {
        }


        /// <summary>
        /// Get info formatted for ToString
        /// </summary>
        /// <returns>Used exclusively when outputting the values through ToSting.
        /// It is used to add specific details that are left out of the binary data</returns>
        protected override string FormattedAreaToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Count: " + Count + Environment.NewLine);

            return sb.ToString();
        }


        /// <summary>
        /// Get Header and Count information
        /// </summary>
        /// <param name="smbiosData">SMBIOS binary data</param>
        /// <param name="offset">Starting offset</param>
        /// <returns>Offset pointing to the next group of bytes not part of this table</returns>
        public override int Parse(byte[] smbiosData, int offset)
        {
            // First parse the table header
            int newOffset = base.Parse(smbiosData, offset);

            // OEM strings structure
            // Byte 0 Type
            // Byte 1 Length (must be 0x05)
            // Byte 2 Count - number of strings
            OemStringsStruct oemStringStruct = 
                Utilities.ByteMapper.BytesToStruct<OemStringsStruct>(smbiosData, offset);


            // Copy the required information
            Count = oemStringStruct.Count;

            // Return offset pointing to the location for the next SMBIOS table
            return newOffset;
        }

        #region Private structures

        /// <summary>
        /// OEM Strings structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct OemStringsStruct
        {
            /// <summary>
            /// Sequential layout with Pack = 1 puts Count directly after the header bytes with no
            /// padding. Parse maps this struct from the table's start, header included, after
            /// base.Parse has filled Strings.
            /// </summary>
            public Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_HEADER Header;
            public byte Count;
        };
        #endregion
    }

    // Used from SMBIOS Reference Spec 2.7.1 System Reference Guide section 3: Types of Structures, 3.4 Type 3- System Enclosure or Chassis (pg 21)
    public class SmbiosTableSystemEnclosureChassisType : SmbiosTable
    {
        #region Private data
        private int SIZE_OF_CHASSIS_TYPE_STRUCT = Marshal.SizeOf(typeof(Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_CHASSIS_TYPE));

        // Portatble chassis types as defined in SMBIOS 2.7
        private const int TYPE_PORTABLE = 8;
        /// <summary>
        /// Codes 8, 9, 10 and 14 set IsPortable. Code 12 is handled separately in Parse and never
        /// counts as portable.
        /// </summary>
        private const int TYPE_LAPTOP = 9;
        private const int TYPE_NOTEBOOK = 10;
        private const int TYPE_DOCKING_STATION = 12;
        private const int TYPE_SUBNOTEBOOK = 14;

        // Bit mask to extract Chassis type
        private const byte CHASSIS_TYPE_BITMASK = 0x7F;

        // Bit mask to extract chassis lock status
        private const byte CHASSIS_LOCK_BITMASK = 0x80;

        /// <summary>
        /// Text fields start as empty strings and numeric ones at zero, and they keep these values
        /// when Parse takes the docking-station path.
        /// </summary>
        private string _manufacturer = string.Empty;

        // Chassis Type with 7th bit masked
        private int _chassisType;

        private bool _lockPresent;

        private string _version = string.Empty;

        private string _serialNumber = string.Empty;

        private string _assetTag = string.Empty;

        private byte _bootupState;

        private byte _powerSupplyState;

        private byte _thermalState;

        private byte _securityStatus;

        private int _numberOfPowerCords;
        /// <summary>
        /// Stays false unless Parse sees one of the four portable chassis codes.
        /// </summary>
        private bool _isPortable;
        #endregion

        #region Public members
        /// <summary>
        /// Get the normalized Manufacturer string
        /// </summary>
        public string Manufacturer
        {
            get { return _manufacturer; }
        }

        /// <summary>
        /// Get the Chassis Type value with 7th bit masked (without lock bit)
        /// </summary>
        public int ChassisType
        {
            get
            {
                return _chassisType;
            }
        }


        /// <summary>
        /// Returns true if a lock is present, otherwise false
        /// </summary>
        public bool LockPresent
        {
            get
            {
                return _lockPresent;
            }
        }


        /// <summary>
        /// Get the Version field
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Get the Serial Number field
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
        }

        /// <summary>
        /// Get the Asset Tag
        /// </summary>
        public string AssetTag
        {
            get
            {
                return _assetTag;
            }
        }

        /// <summary>
        /// Get the Bootup State
        /// </summary>
        public byte BootupState
        {
            get
            {
                return _bootupState;
            }
        }

        /// <summary>
        /// Get the PowerSupplyState
        /// </summary>
        public byte PowerSupplyState
        {
            get
            {
                return _powerSupplyState;
            }
        }

        /// <summary>
        /// Get the ThermalState
        /// </summary>
        public byte ThermalState
        {
            get
            {
                return _thermalState;
            }
        }

        /// <summary>
        /// Get the SecurityStatus
        /// </summary>
        public byte SecurityStatus
        {
            get
            {
                return _securityStatus;
            }
        }


        /// <summary>
        /// Gets the number of power cords.
        /// </summary>
        public int NumberOfPowerCords
        {
            get
            {
                return _numberOfPowerCords;
            }
        }
        



        /// <summary>
        /// Gets a value indicating whether this <see cref="SmbiosTableSystemEnclosureChassisType"/> is portable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if portable; otherwise, <c>false</c>.
        /// </value>
        public bool IsPortable
        {
            get
            {
                return _isPortable;
            }
        }
        #endregion

        #region Constructors and overrides
        /// <summary>
        /// SmbiosTableSystemEnclosureChassisType constructor
        /// </summary>
        public SmbiosTableSystemEnclosureChassisType() : base()
        {
        }

        /// <summary>
        /// Get data formatted in to string table format
        /// </summary>
        /// <returns>String containing formatted output</returns>
        protected override string FormattedAreaToString()
        {
            // Adds only a blank line, so ToString for this table shows the header and strings but
            // none of the decoded chassis fields.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Parse system chassis type
        /// </summary>
        /// <param name="smbiosDataBuffer">Raw Smbios bytes</param>
        /// <param name="offset">Byte offset</param>
        /// <returns>Byte offeset of the next table</returns>
        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            // base.Parse must run first. It fills Strings, which the index lookups below depend
            // on, and its returned offset is what this method passes back to the caller.
            int newOffset = base.Parse(smbiosDataBuffer, offset);

            // The chassis structure is mapped from the same starting offset the header was read
            // from, not from the offset of the next table. Only the table's Length bytes are its
            // fields: older firmware leaves out the later ones, which then read as zero.
            byte[] formattedArea = new byte[Marshal.SizeOf(typeof(Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_CHASSIS_TYPE))];
            Buffer.BlockCopy(smbiosDataBuffer, offset, formattedArea, 0, Math.Min(Length, formattedArea.Length));
            Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_CHASSIS_TYPE tableData =
                Utilities.ByteMapper.BytesToStruct<Torritix.CommandPowerManager.AcpiWmi.SMBIOS_TABLE_CHASSIS_TYPE>(formattedArea, 0);

            // Each string field is a byte index into Strings. An index of 0 gives the empty slot,
            // and an index past the strings found makes the List indexer throw
            // ArgumentOutOfRangeException.
            _manufacturer = Strings[tableData.Manufacturer];
            // The low seven bits hold the type and the top bit is the lock flag. Example: a raw
            // byte 0x89 gives ChassisType 9 and LockPresent true, while 0x03 gives 3 and false.
            _chassisType = tableData.ChassisType & CHASSIS_TYPE_BITMASK;
            _lockPresent = (tableData.ChassisType & CHASSIS_LOCK_BITMASK) == CHASSIS_LOCK_BITMASK;

            // For a docking station (12), only the manufacturer, type and lock flag are taken. The
            // remaining fields keep their empty or zero defaults, and IsPortable stays false.
            if (ChassisType != TYPE_DOCKING_STATION)
            {
                _version = Strings[tableData.Version];
                _serialNumber = Strings[tableData.SerialNumber];
                _assetTag = Strings[tableData.AssetTag];
                _bootupState = tableData.BootupState;
                _powerSupplyState = tableData.PowerSupplyState;
                _thermalState = tableData.ThermalState;
                _securityStatus = tableData.SecurityStatus;
                _numberOfPowerCords = tableData.NumberOfPowerCords;

                // Every code other than 8, 9, 10 and 14, including unknown ones, is treated as not
                // portable.
                switch (ChassisType)
                {
                    case TYPE_PORTABLE:
                    case TYPE_LAPTOP:
                    case TYPE_NOTEBOOK:
                    case TYPE_SUBNOTEBOOK:
                        _isPortable = true;
                        break;
                    default:
                        _isPortable = false;
                        break;
                };
            }

            return newOffset;
        }
        #endregion
    }
}
