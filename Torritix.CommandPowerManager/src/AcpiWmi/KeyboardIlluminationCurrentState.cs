namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System;
    using System.Text;
    using Torritix.CommandPowerManager.Utilities;

    /// <summary>
    /// this structure is an optional buffer that the BIOS can provide for feature
    /// information or the current current keyboard illumination state.
    /// </summary>
    public class KeyboardIlluminationCurrentState
    {
        private const int MINIMUM_KEYBOARD_ILLUMINATION_BUFFER_SIZE = 36;
        /// <summary>
        /// the current mode that the system is in.
        /// </summary>
        public KeyboardIlluminationModes Mode { get; set; }

        /// <summary>
        /// the allowed triggers
        /// </summary>
        public KeyboardIlluminationTriggers Triggers { get; set; }

        /// <summary>
        /// the units for the following timeout_value
        /// </summary>
        public KeyboardIlluminationCurrentModeUnits TimeoutUnit { get; set; }
        
        /// <summary>
        /// the timeout value for the current mode.
        /// </summary>
        public int TimeoutValue { get; set; }
        
        /// <summary>
        /// the current ALS threshold. If the ALS Reading is greater than the ALS Threshold, the keyboard illumination
        /// will transition to the off state.  If the ALS Reading is less than the ALS Threshold, the keyboard
        /// illumination will transition to the on state.
        /// </summary>
        public int AlsThreshold { get; set; }

        /// <summary>
        /// this field contains the latest light reading of the ALS device on the system.
        /// </summary>
        public int AlsReading { get; set; }

        /// <summary>
        /// the actual current light level value for any mode.
        /// </summary>
        public int LightLevel { get; set; }

        /// <summary>
        /// error code
        /// </summary>
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Raw data as returned from the interface
        /// </summary>
        public byte[] RawBufferData {get; private set;}

        private void Initialize()
        {
            this.Mode = 0;
            this.Triggers = 0;
            this.Error = ErrorEnum.NoError;
        }

        /// <summary>
        /// Initialize class members to defaults
        /// </summary>
        public KeyboardIlluminationCurrentState()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize class members and parse buffer
        /// </summary>
        /// <param name="keyboardIlluminationBuffer">This is a byte buffer passed in that was returned from the embedded controller call.</param>
        public KeyboardIlluminationCurrentState(byte[] keyboardIlluminationBuffer)
        {
            this.Parse(keyboardIlluminationBuffer);
        }

        /// <summary>
        /// Function to parse our buffer from the embedded controller interface.
        /// </summary>
        /// <param name="keyboardIlluminationBuffer">This is a byte buffer passed in that was returned from the embedded controller call.</param>
        public void Parse(byte[] keyboardIlluminationBuffer)
        {
            this.Initialize();

            // Check for null buffer
            if (keyboardIlluminationBuffer == null)
            {
                this.Error = ErrorEnum.NullInterfaceBuffer;
                return;
            }

            // Check for invalid size
            if (keyboardIlluminationBuffer.Length < MINIMUM_KEYBOARD_ILLUMINATION_BUFFER_SIZE)
            {
                this.Error = ErrorEnum.InvalidInterfaceBuffer;
                return;
            }

            DA_CALL_KEYBOARD_ILLUMINATION_STATE interfaceData = ByteMapper.BytesToStruct<DA_CALL_KEYBOARD_ILLUMINATION_STATE>(keyboardIlluminationBuffer, 0);

            this.RawBufferData = keyboardIlluminationBuffer;

            this.Error = (ErrorEnum)interfaceData.cbRes1;
            this.Mode = (KeyboardIlluminationModes)interfaceData.CurrentMode;
            this.Triggers = (KeyboardIlluminationTriggers)interfaceData.ActiveTriggers;
            byte timeoutValueMask = 0x3F; // 0b0011 1111
            this.TimeoutValue = interfaceData.Timeout & timeoutValueMask;

            byte timeoutUnitsMask = 0xC0; // 0b1100 0000
            this.TimeoutUnit = (KeyboardIlluminationCurrentModeUnits)(interfaceData.Timeout & timeoutUnitsMask);
            this.AlsThreshold = interfaceData.CurrentALSThreshold;
            this.AlsReading = interfaceData.CurrentALSReading;
            this.LightLevel = interfaceData.LightLevel;
        }

        /// <summary>
        /// (override) Format the output from this object
        /// </summary>
        /// <returns>A string with the values of the object, use with console output</returns>
        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("Modes:                         " + this.Mode.ToString() + Environment.NewLine);
            outputString.Append("Triggers:                      " + this.Triggers.ToString() + Environment.NewLine);
            outputString.Append("Timeout Value:                 " + this.TimeoutValue.ToString() + Environment.NewLine);
            outputString.Append("Timeout Unit:                  " + this.TimeoutUnit.ToString() + Environment.NewLine);
            outputString.Append("ALS Threshold:                 " + this.AlsThreshold.ToString() + Environment.NewLine);
            outputString.Append("ALS Reading:                   " + this.AlsReading.ToString() + Environment.NewLine);
            outputString.Append("Light Level:                   " + this.LightLevel.ToString() + Environment.NewLine);
            return outputString.ToString();
        }

        /// <summary>
        /// This is a helper method to convert the contents of the RawBufferData
        /// property into a struct. 
        /// </summary>
        /// <returns>returns a DA_CALL_KEYBOARD_ILLUMINATION_STATE based on the RawBufferData.</returns>
        public DA_CALL_KEYBOARD_ILLUMINATION_STATE ToStruct()
        {
            return ByteMapper.BytesToStruct<DA_CALL_KEYBOARD_ILLUMINATION_STATE>(this.RawBufferData, 0);
        }
    }
}
