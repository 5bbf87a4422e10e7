/*
 * Reads and writes little-endian integers of 1, 2, 4 and 8 bytes at given offsets in byte arrays.
 * It also turns byte runs into text and formats buffers as hex dumps. The getters do no bounds
 * check and throw IndexOutOfRangeException when the range does not fit. The setters skip, without
 * any error, a write whose last byte would fall past the end. The setters take the array by ref
 * but only change its contents, and callers must pass an assignable variable.
 */
namespace Torritix.CommandPowerManager.Simulation.Bios
{
    using System;
    using System.Text;

    public static class BufferUtilities
    {
        /// <summary>
        /// Get a byte from a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        public static byte GetByte(byte[] byteArray, int offset)
        {
            // An offset outside the array throws.
            return byteArray[offset];
        }

        /// <summary>
        /// Set a byte within a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="value">Value.</param>
        public static void SetByte(ref byte[] byteArray, int offset, byte value)
        {
            // The write happens only when offset is below Length. An offset at or past the end is
            // ignored, while a negative offset passes this test and then throws.
            if (byteArray.Length > offset)
            {
                byteArray[offset] = value;
            }
        }

        /// <summary>
        /// Get a word from a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        public static UInt16 GetWord(byte[] byteArray, int offset)
        {
            // The byte at offset+1 is the high byte, so bytes {0x34, 0x12} give 0x1234, which is
            // 4660.
            UInt16 value;
            value = byteArray[offset + 1];
            value = (UInt16)(value << 8);
            value = (UInt16)(value + byteArray[offset]);
            return value;
        }

        /// <summary>
        /// Set a word within a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="value">Value.</param>
        public static void SetWord(ref byte[] byteArray, int offset, UInt16 value)
        {
            // Both bytes must fit, that is offset+1 < Length. A 4-byte array accepts offsets up to
            // 2.
            if ((byteArray.Length - 1) > offset)
            {
                // The low byte is written first, which mirrors GetWord.
                byteArray[offset] = (byte)(value & 0xff);
                byteArray[offset + 1] = (byte)((value & 0xff00) >> 8);
            }
        }

        /// <summary>
        /// Set a word within a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="value">Value.</param>
        public static void SetWord(ref byte[] byteArray, int offset, int value)
        {
            // The cast keeps the low 16 bits in the default unchecked context, so 70000 is stored
            // as 4464 and -1 as 0xFFFF.
            SetWord(ref byteArray, offset, (UInt16)value);
        }

        /// <summary>
        /// Get a dword from a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        public static UInt32 GetDword(byte[] byteArray, int offset)
        {
            UInt32 value = 0;

            // Walks from the highest byte down and shifts each one in, so bytes {0x78, 0x56, 0x34,
            // 0x12} build 0x12345678.
            for (int i = 3; i >= 0; i--)
            {
                value = value << 8;
                value = value + byteArray[offset + i];
            }

            return value;
        }

        /// <summary>
        /// Set a double word within a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="value">Value.</param>
        public static void SetDword(ref byte[] byteArray, int offset, UInt32 value)
        {
            // All four bytes must fit, that is offset+3 < Length.
            if ((byteArray.Length - 3) > offset)
            {
                int bitsDisplaced = 0;
                for (int i = 0; i < 4; i++)
                {
                    // The byte cast keeps only the low 8 bits, so shifts of 0, 8, 16 and 24 emit
                    // the value least significant byte first.
                    UInt32 temp = value >> bitsDisplaced;
                    byteArray[offset + i] = (byte)temp;
                    bitsDisplaced += 8;
                }
            }
        }

        /// <summary>
        /// Set a double word within a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="value">Value.</param>
        public static void SetDword(ref byte[] byteArray, int offset, int value)
        {
            // The int is reinterpreted bit for bit, so -1 is written as FF FF FF FF.
            SetDword(ref byteArray, offset, (UInt32)value);
        }

        /// <summary>
        /// Get a quad word from a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        public static UInt64 GetQword(byte[] byteArray, int offset)
        {
            UInt64 value = 0;

            // Same walk as GetDword, over eight bytes.
            for (int i = 7; i >= 0; i--)
            {
                value = value << 8;
                value = value + byteArray[offset + i];
            }

            return value;
        }

        /// <summary>
        /// Get a string from a byte array.
        /// </summary>
        /// <param name="byteArray">Byte array.</param>
        /// <param name="offset">Offset in the array.</param>
        /// <param name="length">String length.</param>
        public static String GetString(byte[] byteArray, int offset, int length)
        {
            String returnString = null;

            // Returns null for a null array, a negative offset, a length of zero or less, or a
            // range that runs past the end, so callers must handle null.
            if ((byteArray != null) &&
                (offset >= 0) &&
                (length > 0) &&
                (byteArray.Length >= (offset + length)))
            {
                StringBuilder sb = new StringBuilder();
                for (int i = offset; i < (offset + length); i++)
                {
                    // Each byte becomes the char with the same code from 0 to 255, with no
                    // decoding. Zero bytes appear as '\0' characters, and the string is never cut
                    // short at them.
                    sb.Append(Convert.ToChar(byteArray[i]));
                }
                returnString = sb.ToString();
            }

            return returnString;
        }

        /// <summary>
        /// Formats a hex dump with two hex digits per byte, a space between bytes and a newline
        /// after every numberOfColumns bytes. A null array or a column count below 1 gives null,
        /// and an empty array gives an empty string.
        /// </summary>
        public static string BufferToString(byte[] byteArray, int numberOfColumns = 8, bool displayPrintableAsHex = true)
        {
            string returnString = null;

            if ((byteArray != null) &&
                (numberOfColumns > 0))
            {
                int columnCount = 1;
                StringBuilder sb = new StringBuilder();
                foreach (byte byteValue in byteArray)
                {
                    // When displayPrintableAsHex is false, bytes 0x21 to 0x7E print as a space
                    // plus the character, which keeps every cell two characters wide. The space
                    // byte 0x20 and all other bytes still print as hex.
                    if (!displayPrintableAsHex && ((byteValue > 0x20) && (byteValue <= 0x7E)))
                    {
                        sb.Append(" " + Convert.ToChar(byteValue));
                    }
                    else
                    {
                        sb.Append(byteValue.ToString("X2"));
                    }

                    // The counter resets to 0 and then goes to 1 below. Three bytes at two columns
                    // give "AA BB", a newline, then "CC " with a trailing space, so the last byte
                    // is always followed by a separator.
                    if (columnCount == numberOfColumns)
                    {
                        sb.Append(Environment.NewLine);
                        columnCount = 0;
                    }
                    else
                    {
                        sb.Append(" ");
                    }

                    columnCount++;
                }
                returnString = sb.ToString();
            }

            return returnString;
        }

        public static string DwordToString(UInt32 word)
        {
            // BitConverter uses the machine's byte order and Encoding.Default is the system ANSI
            // code page. On a little-endian machine 0x41424344 yields four characters in the order
            // "DCBA".
            return Encoding.Default.GetString(BitConverter.GetBytes(word));
        }
    }
}
