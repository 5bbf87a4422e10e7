/*
 * Turns one type 28 temperature probe structure into properties and prints them as labeled text.
 * Parse calls the base Parse first and returns its result, then lays a packed struct over the same
 * start offset to copy the fixed fields and look up the description by its string index.
 * FormattedAreaToString splits the combined location and status byte into a low five-bit location
 * code and a high three-bit status code, and maps each one to a name through its own lookup array.
 * It prints Current only when the header Length is greater than 20.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.SmbiosTables
{
    /// <summary>
    /// Torritix type 28 (Temperature Probe) SMBIOS table.
    /// </summary>
    public class SmbiosTableTemperatureProbe : SmbiosTable
    {
        /// <summary>
        /// This structure is Torritix specific, and extends the SMBIOS 
        /// specified 20 byte structure to include current temperature.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TemperatureStruct
        {
            /// <summary>
            /// Pack = 1 with the header first places DescriptionStringIndex and LocationAndStatus
            /// straight after the header, so the ushort fields that follow may be unaligned.
            /// </summary>
            public AcpiWmi.SMBIOS_TABLE_HEADER Header;
            public byte DescriptionStringIndex;
            public byte LocationAndStatus;
            public ushort Maximum;
            public ushort Minimum;
            public ushort Resolution;
            public ushort Tolerance;
            public ushort Accuracy;
            public ushort ProbeCustomization;
            public ushort Reserved;
            /// <summary>
            /// Copied on every parse whatever the Length is; only the formatter checks Length
            /// before showing it.
            /// </summary>
            public ushort Current;
        }
        /// <summary>
        /// Temperature Probe Description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Probe Location
        /// </summary>
        public byte LocationAndStatus { get; set; }
        /// <summary>
        /// Maximum Temperature
        /// </summary>
        public ushort Maximum { get; set; }
        /// <summary>
        /// Minimum Temperature
        /// </summary>
        public ushort Minimum { get; set; }
        /// <summary>
        /// Temperature Probe Resolution
        /// </summary>
        public ushort Resolution { get; set; }
        /// <summary>
        /// Temperature Probe Tolerance
        /// </summary>
        public ushort Tolerance { get; set; }
        /// <summary>
        /// Temperature Probe Accuracy
        /// </summary>
        public ushort Accuracy { get; set; }
        /// <summary>
        /// Probe Customization
        /// </summary>
        public ushort ProbeCustomization { get; set; }
        /// <summary>
        /// Type 28 Reserved field (not used).
        /// </summary>
        public ushort Reserved { get; set; }
        /// <summary>
        /// Reads the extended 22 byte Torritix temperature structure defined 
        /// in the SDP 1.06 Addendum specification. The extended structure 
        /// provides the current temperature in celsius.
        /// </summary>
        public ushort Current { get; set; }

        /// <summary>
        /// Indexed by location code minus one, so code 1 is "Other", code 3 is "Processor" and code
        /// 15 is "Drive Back Plane".
        /// </summary>
        readonly string[] LocationStrings = { "Other",
                                                "Unknown",
                                                "Processor",
                                                "Disk",
                                                "Peripheral Bay",
                                                "System Management Module",
                                                "Motherboard",                // system board or mother board
                                                "Memory Module",
                                                "Processor Module",
                                                "Power Unit",
                                                "Add-in Card",
                                                "Front Panel Board",
                                                "Back Panel Board",
                                                "Power System Board",         // or "power converter"
                                                "Drive Back Plane"
                                            };

        /// <summary>
        /// Indexed by status code minus one, so status 3 is "OK" and status 6 is "Non-recoverable".
        /// </summary>
        readonly string[] StatusStrings = { "Other",
                                                "Unknown",
                                                "OK",
                                                "Non-critical",
                                                "Critical",
                                                "Non-recoverable"
                                             };

        private string GetLocationString()
        {
            string retVal = "Undefined";
            // The low five bits hold the location code; for example, 0x63 & 0x1F gives 3, which
            // maps to "Processor".
            int location = LocationAndStatus & 0x1F;

            // Codes 0 and 16 through 31 fall outside the 15 entries and leave "Undefined".
            if ((location > 0) && (location <= LocationStrings.Length))
            {
                retVal = LocationStrings[location - 1];
            }

            return retVal;
        }

        private string GetStatusString()
        {
            string retVal = "Undefined";
            // The top three bits hold the status code; for example, 0x63 & 0xE0 is 0x60, and
            // shifting right by 5 gives 3, which maps to "OK". Code 0 or 7 gives "Undefined".
            int status = (LocationAndStatus & 0xE0) >> 5;

            if ((status > 0) && (status <= StatusStrings.Length))
            {
                retVal = StatusStrings[status - 1];
            }

            return retVal;
        }
        /// <summary>
        /// Formatted string of the execution area.
        /// </summary>
        protected override string FormattedAreaToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Description: " + Description + Environment.NewLine);
            sb.Append("Location: " + GetLocationString() + Environment.NewLine);
            sb.Append("Status: " + GetStatusString() + Environment.NewLine);
            sb.Append("Maximum: " + Maximum.ToString() + Environment.NewLine);
            sb.Append("Minimum: " + Minimum.ToString() + Environment.NewLine);
            sb.Append("Resolution: " + Resolution.ToString() + Environment.NewLine);
            sb.Append("Tolerance: " + Tolerance.ToString() + Environment.NewLine);
            sb.Append("Accuracy: " + Accuracy.ToString() + Environment.NewLine);
            // Printed as four upper-case hex digits, unlike the decimal fields above it.
            sb.Append("ProbeCustomization: " + ProbeCustomization.ToString("X4") + Environment.NewLine);
            sb.Append("Reserved: " + Reserved.ToString() + Environment.NewLine);

            // Length comes from the structure header; for example, Length 22 shows the Current
            // line and Length 20 leaves it out.
            if (Length > 20)
            {
                sb.Append("Current: " + Current.ToString() + Environment.NewLine);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Parses SMBIOS data retrieved from the BIOS.
        /// </summary>
        public override int Parse(byte[] smbiosDataBuffer, int offset)
        {
            // The base parse runs before the string lookup below, and its result is the offset
            // this method returns to the caller.
            int retVal = base.Parse(smbiosDataBuffer, offset);
            // The struct is read from the original start offset rather than from retVal, so field
            // positions count from the start of the structure.
            TemperatureStruct temp = ByteMapper.BytesToStruct<TemperatureStruct>(smbiosDataBuffer, offset);

            // The raw index byte selects the string from Strings, so the description is not read
            // from the fixed area.
            Description = Strings[temp.DescriptionStringIndex];
            LocationAndStatus = temp.LocationAndStatus;
            Maximum = temp.Maximum;
            Minimum = temp.Minimum;
            Resolution = temp.Resolution;
            Tolerance = temp.Tolerance;
            Accuracy = temp.Accuracy;
            ProbeCustomization = temp.ProbeCustomization;
            Reserved = temp.Reserved;
            Current = temp.Current;

            // Returns the base result unchanged, so how far the caller's walk moves depends only
            // on base.Parse.
            return retVal;
        }
    }
}
