using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// Builds raw SMBIOS data as firmware returns it: tables one after another, each a formatted area
    /// (type, length, handle, fields) followed by its strings and a double NUL. Join the tables and
    /// write them with File.WriteAllBytes to get a dump file.
    /// </summary>
    internal static class SmbiosDump
    {
        /// <summary>
        /// One table: header, formatted fields and strings (string numbers count from 1)
        /// </summary>
        /// <param name="type">Table type</param>
        /// <param name="handle">Table handle</param>
        /// <param name="fields">Formatted area after the 4-byte header</param>
        /// <param name="strings">Strings of the table</param>
        internal static byte[] Table(byte type, ushort handle, byte[] fields, params string[] strings)
        {
            MemoryStream table = new MemoryStream();
            table.WriteByte(type);
            table.WriteByte((byte)(4 + fields.Length));
            table.Write(BitConverter.GetBytes(handle), 0, 2);
            table.Write(fields, 0, fields.Length);
            foreach (string text in strings)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                table.Write(bytes, 0, bytes.Length);
                table.WriteByte(0);
            }
            if (strings.Length == 0)
            {
                table.WriteByte(0);
            }
            table.WriteByte(0);
            return table.ToArray();
        }

        /// <summary>
        /// Type 0, BIOS information (SMBIOS 2.4 layout, 0x18 bytes)
        /// </summary>
        internal static byte[] BiosInformation(ushort handle, string vendor, string version, string releaseDate)
        {
            byte[] fields = new byte[0x18 - 4];
            fields[0] = 1;      // vendor
            fields[1] = 2;      // version
            fields[4] = 3;      // release date
            fields[0x14 - 4] = 1; // BIOS major release
            fields[0x15 - 4] = 7; // BIOS minor release
            return Table(0, handle, fields, vendor, version, releaseDate);
        }

        /// <summary>
        /// Type 1, system information (0x1B bytes, wake-up type power switch)
        /// </summary>
        internal static byte[] SystemInformation(ushort handle, string manufacturer, string productName, string serialNumber, Guid uuid)
        {
            byte[] fields = new byte[0x1B - 4];
            fields[0] = 1;
            fields[1] = 2;
            fields[3] = 3;
            Buffer.BlockCopy(uuid.ToByteArray(), 0, fields, 8 - 4, 16);
            fields[0x18 - 4] = 6;
            return Table(1, handle, fields, manufacturer, productName, serialNumber);
        }

        /// <summary>
        /// Type 22, portable battery (0x1A bytes); pass type 126 for a battery the firmware marks inactive
        /// </summary>
        internal static byte[] PortableBattery(byte type, ushort handle, string manufacturer, string serialNumber, string deviceName,
            ushort designCapacity, ushort designVoltage, string piecePartId)
        {
            byte[] fields = new byte[0x1A - 4];
            fields[0] = 1;  // location
            fields[1] = 2;  // manufacturer
            fields[3] = 3;  // serial number
            fields[4] = 4;  // device name
            fields[5] = 2;  // chemistry: unknown, see the SBDS string
            BitConverter.GetBytes(designCapacity).CopyTo(fields, 0x0A - 4);
            BitConverter.GetBytes(designVoltage).CopyTo(fields, 0x0C - 4);
            fields[0x14 - 4] = 5; // SBDS device chemistry
            fields[0x15 - 4] = 1; // design capacity multiplier
            fields[0x16 - 4] = 6; // OEM specific: piece part id string
            return Table(type, handle, fields, "Sys. Battery Bay", manufacturer, serialNumber, deviceName, "LION", piecePartId);
        }

        /// <summary>
        /// Type 177, miscellaneous BIOS flags (four flag words)
        /// </summary>
        internal static byte[] MiscellaneousBiosFlags(ushort handle, ushort flags0)
        {
            byte[] fields = new byte[8];
            BitConverter.GetBytes(flags0).CopyTo(fields, 0);
            return Table(177, handle, fields);
        }

        /// <summary>
        /// Type 218, BIOS calling interface: I/O address and code, and one bit per served call class
        /// </summary>
        internal static byte[] CallingInterface(ushort handle, ushort commandIoAddress, byte commandIoCode, uint supportedCommands)
        {
            byte[] fields = new byte[7];
            BitConverter.GetBytes(commandIoAddress).CopyTo(fields, 0);
            fields[2] = commandIoCode;
            BitConverter.GetBytes(supportedCommands).CopyTo(fields, 3);
            return Table(218, handle, fields);
        }

        /// <summary>
        /// Tables one after another, as in a dump
        /// </summary>
        internal static byte[] Join(params byte[][] tables)
        {
            return tables.SelectMany(table => table).ToArray();
        }
    }
}
