namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System;
    using System.Text;
    using Torritix.CommandPowerManager.Utilities;

    /// <summary>
    /// this structure is an optional buffer that the BIOS can provide for feature
    /// information or the latest keyboard illumination configuration.
    /// </summary>
    public class KeyboardIlluminationConfiguration
    {
        private const int MINIMUM_KEYBOARD_ILLUMINATION_BUFFER_SIZE = 36;

        /// <summary>
        /// the current keyboard backlight mode that the system is in.
        /// </summary>
        public KeyboardIlluminationConfigurationModes CurrentMode { get; set; }
        
        /// <summary>
        /// the actual threshold that the system will transition to, to enter the backlight automatic mode.
        /// </summary>
        public int AutomaticModeThreshold { get; set; }
        
        /// <summary>
        /// the last ALS reading from the ambient light sensor
        /// </summary> 
        public int AmbientLightLevel { get; set; }

        /// <summary>
        /// error code
        /// </summary>
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Raw data as returned from the interface
        /// </summary>
        public byte[] RawBufferData {get; private set;}

        #region private methods
        private void Initialize()
        {
            this.CurrentMode = KeyboardIlluminationConfigurationModes.Automatic;
            this.AutomaticModeThreshold = 0;
            this.AmbientLightLevel = 0;
            this.Error = ErrorEnum.NoError;
        }
        #endregion

        /// <summary>
        /// Initialize class members to defaults
        /// </summary>
        public KeyboardIlluminationConfiguration()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize class members and parse buffer
        /// </summary>
        /// <param name="keyboardIlluminationBuffer">This is a byte buffer passed in that was returned from the embedded controller call.</param>
        public KeyboardIlluminationConfiguration(byte[] keyboardIlluminationBuffer)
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

            DA_CALL_STANDARD_INTERFACE interfaceData = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(keyboardIlluminationBuffer, 0);

            this.RawBufferData = keyboardIlluminationBuffer;

            this.Error = (ErrorEnum)interfaceData.cbRes1;
            byte[] configurationBytes = BitConverter.GetBytes(interfaceData.cbRes2);

            // Check that buffer has fields within range
            if (configurationBytes[0] > (uint)KeyboardIlluminationConfigurationModes.AlwaysOn)
            {
                this.CurrentMode = KeyboardIlluminationConfigurationModes.Unknown;
            }
            else
            {
                this.CurrentMode = (KeyboardIlluminationConfigurationModes)configurationBytes[0];
            }

            this.AutomaticModeThreshold = configurationBytes[1];
            this.AmbientLightLevel = configurationBytes[2];
        }

        /// <summary>
        /// (override) Format the output from this object
        /// </summary>
        /// <returns>A string with the values of the object, use with console output</returns>
        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("Current Mode:                  " + this.CurrentMode.ToString() + Environment.NewLine);
            outputString.Append("Automatic Mode Threshold:      " + this.AutomaticModeThreshold.ToString() + Environment.NewLine);
            outputString.Append("Ambient Light Level:           " + this.AmbientLightLevel.ToString() + Environment.NewLine);
            outputString.Append("Error:                         " + this.Error.ToString() + Environment.NewLine);
            return outputString.ToString();
        }
    }
}
