/*
 * Holds a token's ID, location and value, and writes all three as hexadecimal text.
 */
namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// SmbiosToken class
    /// </summary>
    public class SmbiosToken
    {
        public uint ID { get; set; }

        public uint Location { get; set; }

        public uint Value { get; set; }

        public override string ToString()
        {
            // X4 pads each value to at least four digits, so 26 prints as 001A, and wider values
            // print whole.
            return "Token ID: 0x" + ID.ToString("X4") + ", Token Location: 0x" + Location.ToString ("X4") + ", Token Value: 0x" + Value.ToString("X4");
        }
    }
}
