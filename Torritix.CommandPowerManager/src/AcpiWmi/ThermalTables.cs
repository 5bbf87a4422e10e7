/*
 * Decodes the thermal-table reply of a DA call into supported and current thermal modes, a fan
 * failure mode and an error code. Both constructors run Initialize, and the byte-array one then
 * hands the buffer to Parse. Parse resets everything again and validates the buffer. It then maps
 * the buffer onto DA_CALL_STANDARD_INTERFACE and reads cbRes1 as the error, cbRes2 as the
 * supported-mode flags and cbRes3 as the current mode and fan failure mode. A field whose byte
 * fails its range check stays at its default, and ToString formats the decoded state for display.
 */
using System;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.AcpiWmi
{
    public class ThermalTables
    {
        /// <summary>
        /// Parse rejects shorter buffers with InvalidInterfaceBuffer before any bytes are mapped
        /// onto the interface struct.
        /// </summary>
        private const int MINIMUM_THERMAL_TABLES_BUFFER_SIZE = 36;

        /// <summary>
        /// OR of the four mode flags; Parse casts it to byte and uses it as the upper bound for the
        /// supported-modes byte.
        /// </summary>
        private const ThermalTableModes ALL_THERMAL_TABLES_SUPPORTED = ThermalTableModes.Balanced
                                                                       | ThermalTableModes.Cool
                                                                       | ThermalTableModes.Quiet
                                                                       | ThermalTableModes.Ultra;

        // AAC configuration types
        private const uint AAC_CONFIGURATION_TYPE_GLOBAL = 0x00000000;
        private const uint AAC_CONFIGURATION_TYPE_USTT_MODE_SPECIFIC = 0x00000001;

        // AAC global function config settings (cbRes2)
        public const uint AAC_CONFIGURATION_TYPE_GLOBAL_DISABLED = 0x00000000;
        public const uint AAC_CONFIGURATION_TYPE_GLOBAL_ENABLED = 0x00000001;

        /// <summary>
        /// True once at least one supported-mode flag is set; it reads false after a null or short
        /// buffer, a reported error, a rejected supported-modes byte or a zero supported-modes
        /// byte.
        /// </summary>
        public bool IsFeatureSupported
        {
            get { return (SupportedThermalModes != ThermalTableModes.None); }
        }

        /// <summary>
        /// Parse leaves the AAC members at the defaults Initialize gives them; only the public
        /// setters change them.
        /// </summary>
        public Nullable<bool> IsAACGlobal { get; set; }
        public Nullable<bool> AACGlobalEnabled { get; set; }
        public bool AACSupported { get; set; }
        public FanFailureModes FanFailureMode { get; set; }
        public ThermalTableModes AACUSTTSpecificThermalModes { get; set; }
        public ThermalTableModes AACSupportedThermalModes { get; set; }
        public ThermalTableModes SupportedThermalModes { get; set; }
        public ThermalTableModes CurrentThermalMode { get; set; }
        /// <summary>
        /// Holds the caller's array itself, an array reference and not a copy, once the buffer
        /// passes the null and length checks; null otherwise.
        /// </summary>
        public byte[] RawBufferData { get; private set; }
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Puts every decoded member back to its empty state: modes None, nullable AAC flags null,
        /// Error Unknown, no raw buffer. Parse starts with this, so a reused instance never keeps
        /// values from an earlier buffer.
        /// </summary>
        private void Initialize()
        {
            SupportedThermalModes = ThermalTableModes.None;
            CurrentThermalMode = ThermalTableModes.None;

            AACUSTTSpecificThermalModes = ThermalTableModes.None;
            AACSupported = false;
            AACSupportedThermalModes = ThermalTableModes.None;
            IsAACGlobal = null;
            AACGlobalEnabled = null;
            FanFailureMode = FanFailureModes.None;
            Error = ErrorEnum.Unknown;
            RawBufferData = null;
        }

        public ThermalTables()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs again inside Parse; after construction the members hold whatever Parse
        /// decoded.
        /// </summary>
        public ThermalTables(byte[] thermalTablesBuffer)
        {
            Initialize();
            Parse(thermalTablesBuffer);
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("FeatureIsSupported:     " + IsFeatureSupported.ToString() + Environment.NewLine);

            builder.Append("SupportedThermalModes: ");
            // HasFlag with a zero value is always true, so the non-zero test keeps None out of the
            // list. For example, with Balanced and Quiet set, only those two names are appended,
            // each after a space.
            foreach (ThermalTableModes thermalMode in Enum.GetValues(typeof(ThermalTableModes)))
            {
                if ((uint)thermalMode != 0 && SupportedThermalModes.HasFlag(thermalMode))
                    builder.Append(string.Format(" {0}", thermalMode.ToString()));
            }
            builder.Append(Environment.NewLine);
            builder.Append("CurrentThermalMode:     " + CurrentThermalMode.ToString() + Environment.NewLine);
            builder.Append("Error:                  " + Error.ToString() + Environment.NewLine);
            builder.Append(Environment.NewLine);

            builder.Append("Fan failure mode:     " + FanFailureMode.ToString() + Environment.NewLine);
            builder.Append("Error:                  " + Error.ToString() + Environment.NewLine);
            return builder.ToString();
        }

        private void Parse(byte[] thermalTablesBuffer)
        {
            Initialize();

            if (thermalTablesBuffer == null)
            {
                Error = ErrorEnum.NullInterfaceBuffer;
            }
            else if (thermalTablesBuffer.Length < MINIMUM_THERMAL_TABLES_BUFFER_SIZE)
            {
                Error = ErrorEnum.InvalidInterfaceBuffer;
            }
            else
            {
                RawBufferData = thermalTablesBuffer;
                DA_CALL_STANDARD_INTERFACE ifaceBuffer = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(RawBufferData, 0);
                // The status in cbRes1 becomes Error. The mode fields are decoded only when it
                // equals NoError; otherwise they stay None.
                Error = (ErrorEnum)ifaceBuffer.cbRes1;

                // no error
                if (Error == ErrorEnum.NoError)
                {
                    // get supported thermal modes
                    var byteList = BitConverter.GetBytes(ifaceBuffer.cbRes2);
                    // BitConverter.GetBytes uses machine byte order; on a little-endian machine,
                    // index 0 is the least significant byte of cbRes2.
                    if (byteList.Length > 0)
                    {
                        // Values above the OR of all four flags are treated as malformed: Error
                        // becomes InvalidInterfaceBuffer and SupportedThermalModes stays None.
                        if ((byteList[0] >= 0x0000) && (byteList[0] <= (byte)ALL_THERMAL_TABLES_SUPPORTED))
                        {
                            SupportedThermalModes = (ThermalTableModes)byteList[0];
                        }
                        else
                        {
                            Error = ErrorEnum.InvalidInterfaceBuffer;
                        }
                    }

                    // get current thermal mode
                    var byteList1 = BitConverter.GetBytes(ifaceBuffer.cbRes3);
                    // The current-mode byte is checked separately, so it is still decoded even if
                    // the supported-modes byte was rejected; it must not exceed Ultra's value. The
                    // fourth byte of cbRes3 becomes FanFailureMode with no range check, even when
                    // the current-mode byte is rejected.
                    if (byteList1.Length > 0)
                    {
                        if ((byteList1[0] >= 0x0000) && (byteList1[0] <= (byte)ThermalTableModes.Ultra))
                        {
                            CurrentThermalMode = (ThermalTableModes)byteList1[0];
                        }
                        else
                        {
                            Error = ErrorEnum.InvalidInterfaceBuffer;
                        }

                        //We are not checking whether its in the range as anyother value means the fanfailuremode is not supported  and will be set to
                        //default value.
                        FanFailureMode = (FanFailureModes)byteList1[3];
                    }
                }
            }
        }
    }
}
