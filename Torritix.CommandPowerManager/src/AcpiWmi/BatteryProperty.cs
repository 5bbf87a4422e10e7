/*
 * Decodes the byte buffer returned by the extended battery-information call into a charging mode,
 * charge limits, a location and a set of capability flags. Parse first resets every field through
 * Initialize. It then rejects a null or too-short buffer by setting Error, maps the fixed header
 * with ByteMapper and copies the header's status into Error. The remaining fields are filled only
 * when that status is NoError. The header's capability word is kept in _capability, and every
 * Supports… property tests its own bit mask against it, so they all read false until a successful
 * parse. When the advanced charging bit is set, a second structure is read at an offset taken from
 * the header and wrapped in AdvancedChargeMode.
 */
namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using Torritix.CommandPowerManager.Utilities;

    /// <summary>
    /// Extended battery property
    /// </summary>
    public class BatteryProperty
    {
        #region

        /// <summary>
        /// Capability bit word copied from the header; zero after Initialize, which makes every
        /// Supports… property false until Parse succeeds with a NoError status.
        /// </summary>
        private uint _capability;
        /// <summary>
        /// Holds a reference to the caller's array, not a copy; it stays null whenever Parse
        /// rejects the buffer as null or too short.
        /// </summary>
        private byte[] _rawBufferData;
        /// <summary>
        /// Either the status taken from the header's cbRes1 or a buffer error set by Parse; callers
        /// may also overwrite it through the Error setter.
        /// </summary>
        private ErrorEnum _error;
        /// <summary>
        /// Stays null unless the capability word has the advanced charge bit and the buffer passes
        /// both length checks for the second structure.
        /// </summary>
        private AdvancedChargeMode _advancedCharge;

        #endregion

        #region properties

        /// <summary>
        /// Current charging mode
        /// </summary>
        public BatteryChargingModeEnum CurrentChargingMode
        {
            get
            {
                return this._chargingMode;
            }
        }

        /// <summary>
        /// Current start charging limit
        /// </summary>
        public int CurrentStartChargingLimit
        {
            get
            {
                // Reads -1 unless the parsed charging mode is Custom, because Parse only copies
                // the current limits in that mode.
                return this._currentStartChargingLimit;
            }
        }

        /// <summary>
        /// Current stop charging limit
        /// </summary>
        public int CurrentStopChargingLimit
        {
            get
            {
                return this._currentStopChargingLimit;
            }
        }

        /// <summary>
        /// Supports standard charging mode
        /// </summary>
        public bool SupportsStandardChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.StandardCharge);
            }
        }

        /// <summary>
        /// Supports express charging mode
        /// </summary>
        public bool SupportsExpressChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.ExpressCharge);
            }
        }

        /// <summary>
        /// Supports predominately AC charging mode
        /// </summary>
        public bool SupportsPredominatelyAcChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.PredominatelyAcUse);
            }
        }

        /// <summary>
        /// Supports auto charging mode
        /// </summary>
        public bool SupportsAutoChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.AutoMode);
            }
        }

        /// <summary>
        /// Supports custom charging mode
        /// </summary>
        public bool SupportsCustomChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.CustomMode);
            }
        }

        /// <summary>
        /// Supports the permanent long life mode
        /// </summary>
        public bool SupportsPermanentLongLifeMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.PermanentLongLifeMode);
            }
        }

        /// <summary>
        /// Supports the advanced charging mode
        /// </summary>
        public bool SupportsAdvancedChargingMode
        {
            get
            {
                return this.IsSupported(BatteryInformationBitMasks.AdvancedChargeMode);
            }
        }

        /// <summary>
        /// Allowable start charging limit
        /// </summary>
        public int AllowableStartChargingLimit
        {
            get
            {
                // Reads -1 unless the custom charging capability bit is set, the only case in
                // which Parse copies the allowable limits and granularity.
                return this._allowableStartChargingLimit;
            }
        }

        /// <summary>
        /// Allowable stop charging limit
        /// </summary>
        public int AllowableStopChargingLimit
        {
            get
            {
                return this._allowableStopChargingLimit;
            }
        }

        /// <summary>
        /// Granularity (dead band)
        /// </summary>
        public int Granularity
        {
            get
            {
                return this._granularity;
            }
        }

        /// <summary>
        /// AC adapter or main battery
        /// </summary>
        public BatteryLocationEnum Location
        {
            get
            {
                return this._location;
            }
        }

        /// <summary>
        /// Specifies the values when  SupportsAdvancedChargingMode is TRUE
        /// </summary>
        public AdvancedChargeMode AdvancedChargeMode
        {
            get
            {
                return this._advancedCharge;
            }
        }

        /// <summary>
        /// Error code
        /// </summary>
        public ErrorEnum Error
        {
            get
            {
                return this._error;
            }
            set
            {
                this._error = value;
            }
        }

        /// <summary>
        /// Raw data as returned from the interface
        /// </summary>
        public byte[] RawBufferData
        {
            get
            {
                return this._rawBufferData;
            }
        }
        #endregion

        #region variables
#pragma warning disable 169
        /// <summary>
        /// -1 and Unknown serve as "not reported" values; Initialize assigns the same values again
        /// at the start of every Parse.
        /// </summary>
        private BatteryChargingModeEnum _chargingMode = BatteryChargingModeEnum.Unknown;
        private int _currentStartChargingLimit = -1;
        private int _currentStopChargingLimit = -1;
        private int _allowableStartChargingLimit = -1;
        private int _allowableStopChargingLimit = -1;
        private int _granularity = -1;
        private BatteryLocationEnum _location = BatteryLocationEnum.Unknown;
        /// <summary>
        /// Marshaled byte length of the header; Parse rejects any buffer shorter than this before
        /// mapping the header from offset 0.
        /// </summary>
        private int _sizeOfBatteryPropertyStruct = Marshal.SizeOf(typeof(DA_CALL_BATTERY_PROPERTY_HEADER));
        /// <summary>
        /// Marshaled byte length of the advanced charge structure, used in both length checks that
        /// guard the second read.
        /// </summary>
        private int _sizeOfAdvancedChargeStruct = Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION));
#pragma warning restore
        #endregion

        /// <summary>
        /// Constructor1
        /// </summary>
        public BatteryProperty()
        {
            this.Initialize();
        }

        /// <summary>
        /// Constructor2
        /// </summary>
        /// <param name="interfaceBuffer">DA_CALL_BATTERY_PROPERTY_HEADER structure (byte array) returned by the DA_FC_BATTERY_INFORMATION_EX method</param>
        public BatteryProperty(byte[] interfaceBuffer)
        {
            this.Initialize();
            // Parse begins by calling Initialize itself, so the result depends only on
            // interfaceBuffer and not on any earlier state.
            this.Parse(interfaceBuffer);
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns>All properties in string format</returns>
        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("Current charging mode:                   " + this.CurrentChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports standard charging mode:         " + this.SupportsStandardChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports express charging mode:          " + this.SupportsExpressChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports predominately AC charging mode: " + this.SupportsPredominatelyAcChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports auto charging mode:             " + this.SupportsAutoChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports custom charging mode:           " + this.SupportsCustomChargingMode.ToString() + Environment.NewLine);
            outputString.Append("Supports permanent long-life mode:       " + this.SupportsPermanentLongLifeMode.ToString() + Environment.NewLine);
            outputString.Append("Supports advanced charging mode:         " + this.SupportsAdvancedChargingMode.ToString() + Environment.NewLine);

            // The current limits are printed only in Custom mode because Parse leaves them at -1
            // in every other mode.
            if (this.CurrentChargingMode == BatteryChargingModeEnum.Custom)
            {
                outputString.Append("Current start charging range limit:      " + this.CurrentStartChargingLimit.ToString() + Environment.NewLine);
                outputString.Append("Current stop charging range limit:       " + this.CurrentStopChargingLimit.ToString() + Environment.NewLine);
            }

            // Mirrors the condition Parse uses: allowable limits and granularity are only filled
            // when the custom capability bit is set.
            if (this.SupportsCustomChargingMode)
            {
                outputString.Append("Allowable start charging range limit:    " + this.AllowableStartChargingLimit.ToString() + Environment.NewLine);
                outputString.Append("Allowable stop charging range limit:     " + this.AllowableStopChargingLimit.ToString() + Environment.NewLine);
                outputString.Append("Granularity (dead band):                 " + this.Granularity.ToString() + Environment.NewLine);
            }

            outputString.Append("Location:                                " + this.Location.ToString() + Environment.NewLine);

            if (this.SupportsAdvancedChargingMode)
            {
                outputString.Append("Advanced Charging Mode:                  ");
                // Prints a <null> marker instead of calling ToString on a missing advanced
                // configuration.
                if (this.AdvancedChargeMode == null)
                {
                    outputString.Append("<null>" + Environment.NewLine);
                }
                else
                {
                    outputString.Append(Environment.NewLine + this.AdvancedChargeMode.ToString() + Environment.NewLine);
                }

            }
            // Error is always printed, so output from a rejected buffer still shows the reason
            // alongside the default values.
            outputString.Append("Error:                                   " + this._error.ToString() + Environment.NewLine);
            return outputString.ToString();
        }

        #region private methods
        /// <summary>
        /// Resets every field to its default. Parse calls this first, so an object reused for a new
        /// buffer never keeps values from an earlier one. Parse calls it again when the advanced
        /// structure does not fit the buffer.
        /// </summary>
        private void Initialize()
        {
            this._capability = 0;
            this._chargingMode = BatteryChargingModeEnum.Unknown;
            this._currentStartChargingLimit = -1;
            this._currentStopChargingLimit = -1;
            this._allowableStartChargingLimit = -1;
            this._allowableStopChargingLimit = -1;
            this._granularity = -1;
            this._location = BatteryLocationEnum.Unknown;
            this._advancedCharge = null;
            this._error = ErrorEnum.NoError;
            this._rawBufferData = null;
        }

        /// <summary>
        /// True only when every bit of bitMask is also set in _capability; for example, capability
        /// 0x12 with mask 0x02 gives 0x02 and so true, while mask 0x04 gives 0 and so false.
        /// </summary>
        private bool IsSupported(BatteryInformationBitMasks bitMask)
        {
            return ((this._capability & (uint)bitMask) == (uint)bitMask);
        }

        /// <summary>
        /// Parse the buffer and set the properties
        /// </summary>
        /// <param name="batteryInfoExBuffer">byte array returned from DA_FC_BATTERY_INFORMATION_EX method</param>
        public void Parse(byte[] batteryInfoExBuffer)
        {
            this.Initialize();

            if (batteryInfoExBuffer == null)
            {
                this._error = ErrorEnum.NullInterfaceBuffer;
                return;
            }

            // The header is mapped from offset 0, so a buffer shorter than its marshaled size is
            // rejected before ByteMapper reads past the end.
            if (batteryInfoExBuffer.Length < this._sizeOfBatteryPropertyStruct)
            {
                this._error = ErrorEnum.InvalidInterfaceBuffer;
                return;
            }

            // Assigned only after both checks pass, which is why RawBufferData remains null for
            // rejected buffers.
            this._rawBufferData = batteryInfoExBuffer;

            DA_CALL_BATTERY_PROPERTY_HEADER batteryPropertyStruct =
                ByteMapper.BytesToStruct<DA_CALL_BATTERY_PROPERTY_HEADER>(batteryInfoExBuffer, 0);

            // cbRes1 carries the call's status; any value other than NoError is kept as Error and
            // leaves the capability word and all other fields at their defaults.
            this._error = (ErrorEnum)batteryPropertyStruct.cbRes1;

            // if the status code for the battery info call was good then parse the buffer
            if (this._error == ErrorEnum.NoError)
            {
                // A mode byte outside the StandardCharge to AdvancedCharge range becomes Unknown
                // instead of being cast to an undefined enum value.
                if (batteryPropertyStruct.CurrentChargeMode < (byte)BatteryChargingModeEnum.StandardCharge || batteryPropertyStruct.CurrentChargeMode > (byte)BatteryChargingModeEnum.AdvancedCharge)
                {
                    this._chargingMode = BatteryChargingModeEnum.Unknown;
                }
                else
                {
                    this._chargingMode = (BatteryChargingModeEnum)batteryPropertyStruct.CurrentChargeMode;
                }

                // Must be stored before the Supports… checks that follow, since they all read
                // _capability.
                this._capability = batteryPropertyStruct.BatteryCapability;

                if (this.SupportsCustomChargingMode)
                {
                    this._allowableStartChargingLimit = batteryPropertyStruct.AllowableStartChargingLimit;
                    this._allowableStopChargingLimit = batteryPropertyStruct.AllowableStopChargingLimit;
                    this._granularity = batteryPropertyStruct.Granularity;
                }
                // Tests the mode assigned just above, so a mode byte that was mapped to Unknown
                // never fills the current limits.
                if (this.CurrentChargingMode == BatteryChargingModeEnum.Custom)
                {
                    this._currentStartChargingLimit = batteryPropertyStruct.StartChargingLimit;
                    this._currentStopChargingLimit = batteryPropertyStruct.StopChargingLimit;
                }

                // Location bytes above ModuleBay become Unknown; every value up to and including
                // ModuleBay is cast directly.
                if (batteryPropertyStruct.Location > (byte)BatteryLocationEnum.ModuleBay)
                {
                    this._location = BatteryLocationEnum.Unknown;
                }
                else
                {
                    this._location = (BatteryLocationEnum)batteryPropertyStruct.Location;
                }

                // Check for 3 conditions before attempting to parse,
                // 1. Advanced charge mode is enabled
                // 2. That the byte buffer is sized properly for the advanced charge struct, and
                // 3. That the offset to the advanced charge struct is within the byte buffer.
                if (this.SupportsAdvancedChargingMode)
                {
                    // Smallest buffer length that can hold the header followed by the advanced
                    // structure; for example, a 20-byte header and a 12-byte structure require at
                    // least 32 bytes.
                    int acStructEndIndex = this._sizeOfAdvancedChargeStruct + this._sizeOfBatteryPropertyStruct;
                    
                    // cbArg2 from the header gives the byte position where the advanced structure
                    // begins in the buffer.
                    int offset = (int)batteryPropertyStruct.cbArg2;

                    // Both tests must pass. For example, a 40-byte buffer with offset 32 and a
                    // 12-byte structure is rejected, because 32 + 12 = 44 exceeds 40.
                    if (batteryInfoExBuffer.Length < acStructEndIndex ||
                        offset + this._sizeOfAdvancedChargeStruct > batteryInfoExBuffer.Length)
                {
                        // Throw out the values we got from the traditional call, they don't matter anyway at this point.
                        this.Initialize();

                        // Initialize has just reset Error to NoError, so the failure code has to
                        // be assigned after it.
                        this._error = ErrorEnum.InvalidInterfaceBuffer;
                        return;
                    }

                    // Get the advanced charge values.
                    DA_CALL_ADVANCED_CHARGE_CONFIGURATION acInfo = ByteMapper.BytesToStruct<DA_CALL_ADVANCED_CHARGE_CONFIGURATION>(batteryInfoExBuffer, offset);

                    // Reached only when the capability bit is set and both length checks passed;
                    // every other path leaves _advancedCharge null.
                    this._advancedCharge = new AdvancedChargeMode(acInfo);
                }
            }
        }
        #endregion
    }
}
