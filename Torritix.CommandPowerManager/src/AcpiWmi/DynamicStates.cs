namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System;
    using System.Text;
    using Torritix.CommandPowerManager.Utilities;

    /// <summary>
    /// Dynamic states class
    /// </summary>
    public class DynamicStates
    {
         /// <summary>
        /// Minimum buffer size
        /// </summary>
        private const uint MINIMUM_BUFFER_SIZE = 36;                                                         // Minimum buffer size

        /// <summary>
        /// Masks and case values of the interface
        /// </summary>
        private const uint DYNAMIC_STATE_FLAGS_MASK = 0x0000FFFF;           // the dynamic state flags are in the low word
        private const uint DYNAMIC_STATE_SYSTEM_MODULE_BAY_MASK = 0x000F0000;   // bits 16:19
        private const uint DYNAMIC_STATE_FLOPPY_A_LOCATION = 0x00300000;      // bits 20:21
        private const uint DYNAMIC_STATE_FLOPPY_B_LOCATION = 0x00C00000;      // bits 22:23
        private const uint DYNAMIC_STATE_DOCK_MODULE_BAY_MASK = 0x0F000000;  // bits 24:27
        private const uint DYNAMIC_STATE_DOCK_SPEAKERS_MASK = 0x10000000;     // bit 28
        private const uint DYNAMIC_STATE_DOCK_MICROPHONE_MASK = 0x20000000;   // bit 29

        private DynamicStateFlags _stateFlags;

        /// <summary>
        /// Boolean that states whether or not the system is AC plugged and available.
        /// </summary>
        public bool IsAcAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.ACAvailable);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system's lid is closed.
        /// </summary>
        public bool IsLidClosed
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.LidClosed);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system battery is installed.
        /// </summary>
        public bool IsBatteryAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.BatteryAvailable);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system is docked.
        /// </summary>
        public bool IsDocked
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.Docked);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system main battery is critical.
        /// </summary>
        public bool IsMainBatteryCritical
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.MainBatteryCritical);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system main battery is available.
        /// </summary>
        public bool IsMainBatteryAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.MainBatteryAvailable);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system auxiliary battery is critical.
        /// </summary>
        public bool IsAuxiliaryBatteryCritical
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.AuxBatteryCritical);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system auxiliary battery is available.
        /// </summary>
        public bool IsAuxiliaryBatteryAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.AuxBatteryAvailable);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system's SCSI is available.
        /// </summary>
        public bool IsScsiAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.SCSIAvailable);
            }
        }

        /// <summary>
        /// Boolean that states whether or not the system's network is available.
        /// </summary>
        public bool IsNetworkAvailable
        {
            get
            {
                return this._stateFlags.HasFlag(DynamicStateFlags.NetworkAvailable);
            }
        }

        /// <summary>
        /// This information is only relevant when the system is in the isDocked state.  When 
        /// the system is not in the isDocked state, the platform has no knowledge if a dock 
        /// is connected.
        /// True if audio devices are plugged into an installed dock; otherwise false.
        /// This value indicates whether or not the audio devices plugged into the docking station Audio Jacks are Speakers (Line Out).
        /// </summary>
        public bool DockingSpeakersPluggedIn { get; set; }

        /// <summary>
        /// This information is only relevant when the system is in the isDocked state.  When 
        /// the system is not in the isDocked state, the platform has no knowledge if a dock 
        /// is connected.
        /// True if audio devices are plugged into an installed dock; otherwise false.
        /// This value indicates whether or not the audio devices plugged into the docking station Audio Jacks are Microphone (Mic In).
        /// </summary>
        public bool DockingMicrophonePluggedIn { get; set; }

        /// <summary>
        /// Values describes the state of the system module bay device.
        /// </summary>
        public DynamicStateSystemModuleBay SystemModuleBay { get; set; }

        /// <summary>
        /// Values describes the state of the system floppy drive.
        /// </summary>
        public DynamicStateFloppyLocation FloppyA { get; set; }

        /// <summary>
        /// Values describes the state of the system floppy drive.
        /// </summary>
        public DynamicStateFloppyLocation FloppyB { get; set; }

        /// <summary>
        /// Values describes the state of the system dock module bay device.
        /// </summary>
        public DynamicStateDockModuleBay DockModuleBay { get; set; }
        
        /// <summary>
        /// ErrorEnum indicating the state of the EC call and the class parsing.
        /// </summary>
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Raw data as returned from the interface.
        /// </summary>
        public byte[] RawBufferData {get; private set;}

        private void Initialize()
        {
            this.Error = ErrorEnum.NoError;
        }

        /// <summary>
        /// Constructor1
        /// </summary>
        public DynamicStates()
        {
            this.Initialize();
        }

        /// <summary>
        /// Constructor2
        /// </summary>
        /// <param name="dynamicStateBuffer"> buffer returned from the Acpi DA_FC_DYNAMIC_STATE function call</param>
        public DynamicStates(byte[] dynamicStateBuffer)
        {
            this.Parse(dynamicStateBuffer);
        }

        /// <summary>
        /// Parse the buffer returned from the Embedded control.
        /// </summary>
        /// <param name="dynamicStateBuffer">buffer returned from the Acpi DA_FC_DYNAMIC_STATE function call.</param>
        public void Parse(byte[] dynamicStateBuffer)
        {
            this.Initialize();

            // Check the buffer to make sure its valid
            if (dynamicStateBuffer == null)
            {
                this.Error = ErrorEnum.NullInterfaceBuffer;
                return;
            }

            if (dynamicStateBuffer.Length < MINIMUM_BUFFER_SIZE)
            {
                this.Error = ErrorEnum.InvalidInterfaceBuffer;
                return;
            }

            // Map the bytes onto the structure
            DA_CALL_STANDARD_INTERFACE dynamicStateStruct = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(dynamicStateBuffer, 0);

            this.RawBufferData = dynamicStateBuffer;

            // Get the status and the current dynamic state bitmask from the struct
            this.Error = (ErrorEnum)dynamicStateStruct.cbRes1;
            this._stateFlags = (DynamicStateFlags)GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_FLAGS_MASK);
            this.SystemModuleBay = (DynamicStateSystemModuleBay)GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_SYSTEM_MODULE_BAY_MASK);
            this.FloppyA = (DynamicStateFloppyLocation)GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_FLOPPY_A_LOCATION);
            this.FloppyB = (DynamicStateFloppyLocation)GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_FLOPPY_B_LOCATION);
            this.DockModuleBay = (DynamicStateDockModuleBay)GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_DOCK_MODULE_BAY_MASK);
            this.DockingSpeakersPluggedIn = GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_DOCK_SPEAKERS_MASK) == 1;
            this.DockingMicrophonePluggedIn = GetMaskedValue(dynamicStateStruct.cbRes2, DYNAMIC_STATE_DOCK_MICROPHONE_MASK) == 1;
        }

        /// <summary>
        /// Overridden ToString function that returns the data related to this class.
        /// </summary>
        /// <returns>string of data related to this class.</returns>
        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("Modes:                         " + this.IsAcAvailable.ToString() + Environment.NewLine);
            return outputString.ToString();
        }

        /// <summary>
        /// Internal function that will apply the mask and shift the value for us.
        /// </summary>
        /// <param name="value">the value to put into the output.</param>
        /// <param name="mask">the mask to apply to get the desired value of byte.</param>
        private uint GetMaskedValue(uint value, uint mask)
        {
            uint returnValue = value & mask;

            int counter = 0;

            // Shift the mask so the final mask value is 1 bit
            while (mask > 0 && (mask % 2 == 0))
            {
                counter++;
                mask = mask / 2;
            }

            // Shift the return value right (counter) times
            returnValue = returnValue >> counter;

            return returnValue;
        }
    }
}
