namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System;
    using System.Text;
    using Torritix.CommandPowerManager.Utilities;

    /// <summary>
    /// this structure is an optional buffer that the BIOS can provide for feature
    /// information or the current current keyboard illumination state.
    /// </summary>
    public class KeyboardIlluminationFeatureInformation
    {
        private const int MINIMUM_KEYBOARD_ILLUMINATION_BUFFER_SIZE = 36;
        private const uint KEYBOARD_ILLUMINATION_MODE_MASK = 0x0000FFFF;

        /// <summary>
        /// this field identifies the modes that are supported on this system.
        /// </summary>
        public KeyboardIlluminationModes Modes { get; set; }
        
        /// <summary>
        /// this field identifies the type of backlight that is installed in the system
        /// </summary>
        public KeyboardIlluminationType IlluminationType { get; set; }
        
        /// <summary>
        /// the trigger control that allows for changing the keyboard backlight state.
        /// </summary>
        public KeyboardIlluminationTriggers Triggers { get; set; }
        
        /// <summary>
        /// these are the supported units for timeout control.  a zero indicates Seconds;
        /// a 1 indicates Minutes; and a value of 2 indicates hours.  if bits are set in
        /// this field that are defined as reserved a value of 0xFF will be returned in the
        /// timeout_value field to indicate that bad data is being returned and the other
        /// fields should be parsed to gather useful information about this system.
        /// </summary>
        public KeyboardIlluminationTimeoutUnits TimeoutUnits { get; set; }

        /// <summary>
        /// this value represents the number of light levels that are supported and valid to
        /// be passed during a set_cmd as well as a set_brightness value.
        /// </summary>
        public int Levels { get; set; }
        
        /// <summary>
        /// this value represents the maximum amount of seconds that the controller can be
        /// programmed to run any given mode.  this value would be in conjunction with the
        /// TimeoutUnits field being set to all seconds.
        /// </summary>
        public int MaximumSeconds { get; set; }
        
        /// <summary>
        /// this value represents the maximum amount of minutes that the controller can be
        /// programmed to run any given mode.  this value would be in conjunction with the
        /// TimeoutUnits field being set to minutes or a combination of minutes and seconds.
        /// </summary>
        public int MaximumMinutes { get; set; }
        
        /// <summary>
        /// this value represents the maximum amount of hours that the controller can be
        /// programmed to run any given mode.  this value would be in conjunction with the
        /// TimeoutUnits field being set to hours or a combination of days, hours, and minutes.
        /// </summary>
        public int MaximumHours { get; set; }
        
        /// <summary>
        /// this value represents the maximum amount of days that the controller can be
        /// programmed to run any given mode.  this value would be in conjunction with the
        /// TimeoutUnits field being set to days or a combinationg of days, hours, minutes.
        /// </summary>
        public int MaximumDays { get; set; }

        /// <summary>
        /// error code
        /// </summary>
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Raw data as returned from the interface
        /// </summary>
        public byte[] RawBufferData { get; private set; }

        #region private methods
        private void Initialize()
        {
            this.Modes = 0;
            this.IlluminationType = KeyboardIlluminationType.Reserved;
            this.Triggers = 0;
            this.Error = ErrorEnum.NoError;
        }
        #endregion

        /// <summary>
        /// Initialize class members to defaults
        /// </summary>
        public KeyboardIlluminationFeatureInformation()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize class members and parse buffer
        /// </summary>
        /// <param name="keyboardIlluminationBuffer">This is a byte buffer passed in that was returned from the embedded controller call.</param>
        public KeyboardIlluminationFeatureInformation(byte[] keyboardIlluminationBuffer)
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

            DA_CALL_KEYBOARD_ILLUMINATION_FEATURE_INFORMATION interfaceData = ByteMapper.BytesToStruct<DA_CALL_KEYBOARD_ILLUMINATION_FEATURE_INFORMATION>(keyboardIlluminationBuffer, 0);

            this.RawBufferData = keyboardIlluminationBuffer;

            this.Error = (ErrorEnum)interfaceData.cbRes1;
            this.Modes = (KeyboardIlluminationModes)interfaceData.SupportedModes;
            if (interfaceData.IlluminationType > (uint)KeyboardIlluminationType.Backlight)
            {
                this.IlluminationType = KeyboardIlluminationType.FutureUse;
            }
            else
            {
                this.IlluminationType = (KeyboardIlluminationType)interfaceData.IlluminationType;
            }
            this.Triggers = (KeyboardIlluminationTriggers)interfaceData.SupportedTriggers;
            this.TimeoutUnits = (KeyboardIlluminationTimeoutUnits)interfaceData.SupportedTimeoutUnits;
            this.Levels = interfaceData.LightLevels;
            this.MaximumSeconds = interfaceData.MaximumSeconds;
            this.MaximumMinutes = interfaceData.MaximumMinutes;
            this.MaximumHours = interfaceData.MaximumHours;
            this.MaximumDays = interfaceData.MaximumDays;
        }

        /// <summary>
        /// (override) Format the output from this object
        /// </summary>
        /// <returns>A string with the values of the object, use with console output</returns>
        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("Modes:                         " + this.Modes.ToString() + Environment.NewLine);
            outputString.Append("Types:                         " + this.IlluminationType.ToString() + Environment.NewLine);
            outputString.Append("Triggers:                      " + this.Triggers.ToString() + Environment.NewLine);
            outputString.Append("Timeout Units:                 " + this.TimeoutUnits.ToString() + Environment.NewLine);
            outputString.Append("Brightness Levels:             " + this.Levels.ToString() + Environment.NewLine);
            outputString.Append("Maximum Seconds:               " + this.MaximumSeconds.ToString() + Environment.NewLine);
            outputString.Append("Maximum Minutes:               " + this.MaximumMinutes.ToString() + Environment.NewLine);
            outputString.Append("Maximum Hours:                 " + this.MaximumHours.ToString() + Environment.NewLine);
            outputString.Append("Maximum Days:                  " + this.MaximumDays.ToString() + Environment.NewLine);
            return outputString.ToString();
        }
    }
}
