/*
 * The eight Battery Extender settings. Each keeps its values under
 * HKLM\Software\Torritix\CommandPowerManager\BatteryExtender\<setting> (RegistryCalls.BatteryExtender):
 * IsSupported, IsSelected, DefaultIsSelected, UserValue, DefaultUserValue and CachedSystemValue, read
 * in-process and written through the ComponentService. A value that setup did not write falls back to
 * the built-in default of the setting. A setting is supported when its IsSupported value does not say
 * otherwise and the system has the device: the LCD brightness control, keyboard illumination (SMBIOS
 * flag and BIOS keyboard call, class 4 selector 11) or the radio (BIOS radio call, class 17 selector 11).
 * Screen brightness and keyboard illumination have a system value in percent, a slider range and a
 * preview mode; they are applied here while the Battery Extender is on, the system's own value kept as
 * CachedSystemValue. The other settings are applied by the Battery Extender service.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.SmbiosTables;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Objects
{
    #region Setting base

    /// <summary>
    /// A Battery Extender setting: whether it is supported and selected, and its user value
    /// </summary>
    /// <typeparam name="T">Type of the user value</typeparam>
    public abstract class BatteryExtenderSetting<T>
    {
        #region Constants

        internal const int CBARG1_OFFSET = 4;
        private const ushort RADIO_CLASS = (ushort)CallingInterfaceClassValueEnum.DA_CLASS_17;
        private const ushort RADIO_SELECTOR = 11;

        #endregion

        #region Fields

        private readonly BatteryExtenderSettingsType _type;
        private readonly bool _defaultIsSelected;
        private bool? _isSupportedBySystem;

        #endregion

        #region Constructors

        internal BatteryExtenderSetting(BatteryExtenderSettingsType type, bool defaultIsSelected)
        {
            _type = type;
            _defaultIsSelected = defaultIsSelected;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the system has what the setting acts on and setup did not mark it unsupported
        /// </summary>
        public bool IsSupported
        {
            get
            {
                if (ReadBool(BatteryExtenderSettingsMemberType.IsSupported, true) == false)
                {
                    return false;
                }
                if (_isSupportedBySystem.HasValue == false)
                {
                    try
                    {
                        _isSupportedBySystem = IsSupportedBySystem();
                    }
                    catch (Exception ex)
                    {
                        Logger.TryWriteLogText(String.Format("Unable to find out whether the system supports {0}", _type), ex, "OBJ-BES1", EventLogEntryType.Error);
                        _isSupportedBySystem = false;
                    }
                }
                return _isSupportedBySystem.Value;
            }
        }

        /// <summary>
        /// True when the setting is applied while the Battery Extender is on
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return ReadBool(BatteryExtenderSettingsMemberType.IsSelected, DefaultIsSelectedValue);
            }
        }

        /// <summary>
        /// Whether the setting is selected by default
        /// </summary>
        public bool DefaultIsSelectedValue
        {
            get
            {
                return ReadBool(BatteryExtenderSettingsMemberType.DefaultIsSelected, _defaultIsSelected);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves whether the setting is selected and its user value
        /// </summary>
        /// <param name="isSelected">True to apply the setting while the Battery Extender is on</param>
        /// <param name="userValue">Value applied</param>
        /// <returns>Success; UnsupportedOnAC when saved but not applied on AC power; Failure when not saved</returns>
        public BatteryExtenderStatusCode SetBatteryExtenderSetting(bool isSelected, T userValue)
        {
            try
            {
                bool wasSelected = IsSelected;
                WriteValue(BatteryExtenderSettingsMemberType.IsSelected, isSelected);
                WriteValue(BatteryExtenderSettingsMemberType.UserValue, userValue);
                return OnSettingSaved(wasSelected, isSelected, userValue);
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText(String.Format("Unable to save the Battery Extender setting {0}", _type), ex, "OBJ-BES2", EventLogEntryType.Error);
                return BatteryExtenderStatusCode.Failure;
            }
        }

        /// <summary>
        /// Tells whether the system has what the setting acts on
        /// </summary>
        internal virtual bool IsSupportedBySystem()
        {
            return true;
        }

        /// <summary>
        /// Puts the saved setting into effect where this provider applies it
        /// </summary>
        internal virtual BatteryExtenderStatusCode OnSettingSaved(bool wasSelected, bool isSelected, T userValue)
        {
            return BatteryExtenderStatusCode.Success;
        }

        internal string ReadValue(BatteryExtenderSettingsMemberType member)
        {
            return RegistryCalls.BatteryExtender.ReadValue(_type, member, null);
        }

        internal bool ReadBool(BatteryExtenderSettingsMemberType member, bool defaultValue)
        {
            string value = ReadValue(member);
            int number;
            bool parsed;
            if (Int32.TryParse(value, out number))
            {
                return number != 0;
            }
            return Boolean.TryParse(value, out parsed) ? parsed : defaultValue;
        }

        internal int ReadInt(BatteryExtenderSettingsMemberType member, int defaultValue)
        {
            int number;
            return Int32.TryParse(ReadValue(member), out number) ? number : defaultValue;
        }

        internal void WriteValue(BatteryExtenderSettingsMemberType member, object value)
        {
            RegistryValueDataType dataType = value is bool ? RegistryValueDataType.BoolValue : RegistryValueDataType.IntValue;
            ComponentServiceClient.Service.WriteRegistryValue(_type, member, Convert.ToString(value), dataType);
        }

        internal void DeleteValue(BatteryExtenderSettingsMemberType member)
        {
            ComponentServiceClient.Service.DeleteRegistryValue(_type, member);
        }

        /// <summary>
        /// Tells whether the BIOS radio call (class 17, selector 11) reports a radio supported and installed
        /// </summary>
        /// <param name="supportedAndInstalled">The radio's supported and installed bits</param>
        internal static bool IsRadioInstalled(WifiDevicesInfo supportedAndInstalled)
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(RADIO_CLASS, RADIO_SELECTOR);
            buffer[CBARG1_OFFSET] = (byte)WifiDevicesID.RadioStatus;
            ComponentServiceClient.ExecuteOrThrow(ref buffer);
            WifiDevicesConfiguration configuration = new WifiDevicesConfiguration(buffer);
            return (configuration.CurrentSystemInfo & supportedAndInstalled) == supportedAndInstalled;
        }

        #endregion
    }

    #endregion

    #region Slider settings

    /// <summary>
    /// Range and step of a slider setting
    /// </summary>
    public class BatteryExtenderSliderData
    {
        internal BatteryExtenderSliderData(int minimum, int maximum, int tickFrequency)
        {
            Minimum = minimum;
            Maximum = maximum;
            TickFrequency = tickFrequency;
        }

        /// <summary>
        /// Lowest value (percent)
        /// </summary>
        public int Minimum { get; private set; }

        /// <summary>
        /// Highest value (percent)
        /// </summary>
        public int Maximum { get; private set; }

        /// <summary>
        /// Step between values (percent)
        /// </summary>
        public int TickFrequency { get; private set; }
    }

    /// <summary>
    /// A setting with a system value in percent, applied by this provider while the Battery Extender is on
    /// </summary>
    public abstract class BatteryExtenderSliderSetting : BatteryExtenderSetting<int>
    {
        #region Constants

        internal const int PERCENT_MAXIMUM = 100;

        #endregion

        #region Fields

        private readonly int _defaultUserValue;
        private BatteryExtenderSliderData _sliderData;
        private int? _previewStartValue;
        private bool _previewBeActive;

        #endregion

        #region Constructors

        internal BatteryExtenderSliderSetting(BatteryExtenderSettingsType type, bool defaultIsSelected, int defaultUserValue)
            : base(type, defaultIsSelected)
        {
            _defaultUserValue = defaultUserValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Value applied while the Battery Extender is on (percent)
        /// </summary>
        public int UserValue
        {
            get
            {
                return ReadInt(BatteryExtenderSettingsMemberType.UserValue, DefaultUserValue);
            }
        }

        /// <summary>
        /// Default value applied while the Battery Extender is on (percent)
        /// </summary>
        public int DefaultUserValue
        {
            get
            {
                return ReadInt(BatteryExtenderSettingsMemberType.DefaultUserValue, _defaultUserValue);
            }
        }

        /// <summary>
        /// Range and step of the values
        /// </summary>
        public BatteryExtenderSliderData SliderData
        {
            get
            {
                if (_sliderData == null)
                {
                    try
                    {
                        _sliderData = ReadSliderData();
                    }
                    catch (Exception ex)
                    {
                        Logger.TryWriteLogText("Unable to read the range of a Battery Extender setting", ex, "OBJ-BES3", EventLogEntryType.Error);
                    }
                    _sliderData = _sliderData ?? new BatteryExtenderSliderData(0, PERCENT_MAXIMUM, 1);
                }
                return _sliderData;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps the system value so that values tried while the settings are edited can be undone
        /// </summary>
        /// <param name="isBeActive">True when the Battery Extender is on</param>
        public void EnterPreviewMode(bool isBeActive)
        {
            int value = 0;
            _previewBeActive = isBeActive;
            _previewStartValue = GetSystemValue(ref value) ? value : (int?)null;
        }

        /// <summary>
        /// Ends the preview: the system value goes back to the kept value unless the changes are kept
        /// while the Battery Extender is on, where saving the setting puts the system value in place
        /// </summary>
        /// <param name="userCancelledChanges">True when the changes are dropped</param>
        public void ExitPreviewMode(bool userCancelledChanges)
        {
            if (userCancelledChanges || _previewBeActive == false)
            {
                if (_previewStartValue.HasValue)
                {
                    SetSystemValue(_previewStartValue.Value);
                }
                _previewStartValue = null;
            }
        }

        /// <summary>
        /// Reads the system value
        /// </summary>
        /// <param name="percent">The value (percent), unchanged on failure</param>
        /// <returns>False when it cannot be read</returns>
        public bool GetSystemValue(ref int percent)
        {
            try
            {
                int? value = ReadSystemValue();
                if (value.HasValue)
                {
                    percent = value.Value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to read a Battery Extender system value", ex, "OBJ-BES4", EventLogEntryType.Error);
            }
            return false;
        }

        /// <summary>
        /// Sets the system value; a failure is logged
        /// </summary>
        /// <param name="percent">The value (percent)</param>
        public void SetSystemValue(int percent)
        {
            try
            {
                WriteSystemValue(Math.Max(0, Math.Min(PERCENT_MAXIMUM, percent)));
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to set a Battery Extender system value", ex, "OBJ-BES5", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Keeps the system's own value, restored when the Battery Extender turns off
        /// </summary>
        /// <param name="percent">The value (percent)</param>
        public void SetCachedSystemValue(int percent)
        {
            WriteValue(BatteryExtenderSettingsMemberType.CachedSystemValue, percent);
        }

        /// <summary>
        /// The system value in percent, null when there is none
        /// </summary>
        internal abstract int? ReadSystemValue();

        /// <summary>
        /// Sets the system value in percent
        /// </summary>
        internal abstract void WriteSystemValue(int percent);

        /// <summary>
        /// Range and step of the system values
        /// </summary>
        internal abstract BatteryExtenderSliderData ReadSliderData();

        /// <summary>
        /// Applies the user value when the setting is selected, keeping the system value
        /// </summary>
        internal void ApplyBatteryExtenderValue()
        {
            if (IsSupported && IsSelected)
            {
                int value = 0;
                if (GetSystemValue(ref value))
                {
                    SetCachedSystemValue(value);
                }
                SetSystemValue(UserValue);
            }
        }

        /// <summary>
        /// Puts back the kept system value of a selected setting, once
        /// </summary>
        internal void RestoreSystemValue()
        {
            string cached = ReadValue(BatteryExtenderSettingsMemberType.CachedSystemValue);
            int value;
            if (IsSupported && IsSelected && Int32.TryParse(cached, out value))
            {
                SetSystemValue(value);
                DeleteValue(BatteryExtenderSettingsMemberType.CachedSystemValue);
            }
        }

        /// <summary>
        /// While the Battery Extender is on, a selected setting takes its user value (the system value
        /// kept when newly selected) and a deselected one gets the kept system value back
        /// </summary>
        internal override BatteryExtenderStatusCode OnSettingSaved(bool wasSelected, bool isSelected, int userValue)
        {
            int? previewStartValue = _previewStartValue;
            _previewStartValue = null;
            if (RegistryCalls.BatteryExtender.GetBatteryExtenderIsOnValue(false) == false || IsSupported == false)
            {
                return BatteryExtenderStatusCode.Success;
            }
            if (BatteryExtenderProvider.ReadPowerAdapterConnected() && RegistryCalls.BatteryExtender.GetAllowBEonACValue(false) == false)
            {
                return BatteryExtenderStatusCode.UnsupportedOnAC;
            }

            if (isSelected)
            {
                int systemValue = 0;
                if (wasSelected == false && (previewStartValue.HasValue || GetSystemValue(ref systemValue)))
                {
                    SetCachedSystemValue(previewStartValue ?? systemValue);
                }
                SetSystemValue(userValue);
            }
            else if (wasSelected)
            {
                int cached;
                if (Int32.TryParse(ReadValue(BatteryExtenderSettingsMemberType.CachedSystemValue), out cached))
                {
                    SetSystemValue(cached);
                }
            }
            else if (previewStartValue.HasValue)
            {
                SetSystemValue(previewStartValue.Value);
            }
            return BatteryExtenderStatusCode.Success;
        }

        #endregion
    }

    /// <summary>
    /// Screen brightness while the Battery Extender is on, through the LCD brightness control of the OS
    /// </summary>
    public class ScreenBrightnessSetting : BatteryExtenderSliderSetting
    {
        #region Constants

        private const bool DEFAULT_IS_SELECTED = true;
        private const int DEFAULT_USER_VALUE = 40;

        private const string LCD_DEVICE = @"\\.\LCD";
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ_WRITE = 0x3;
        private const uint OPEN_EXISTING = 3;
        private const uint IOCTL_VIDEO_QUERY_SUPPORTED_BRIGHTNESS = 0x00230494;
        private const uint IOCTL_VIDEO_QUERY_DISPLAY_BRIGHTNESS = 0x00230498;
        private const uint IOCTL_VIDEO_SET_DISPLAY_BRIGHTNESS = 0x0023049C;
        private const byte DISPLAY_POLICY_BOTH = 3;
        private const int DISPLAY_BRIGHTNESS_SIZE = 3;
        private const int MAXIMUM_LEVELS = 256;

        #endregion

        internal ScreenBrightnessSetting()
            : base(BatteryExtenderSettingsType.ScreenBrightness, DEFAULT_IS_SELECTED, DEFAULT_USER_VALUE)
        {
        }

        #region Overrides

        internal override bool IsSupportedBySystem()
        {
            return QuerySupportedLevels().Length > 0;
        }

        internal override int? ReadSystemValue()
        {
            // DISPLAY_BRIGHTNESS: policy, AC brightness, DC brightness
            byte[] brightness = DeviceControl(IOCTL_VIDEO_QUERY_DISPLAY_BRIGHTNESS, null, DISPLAY_BRIGHTNESS_SIZE);
            return BatteryExtenderProvider.ReadPowerAdapterConnected() ? brightness[1] : brightness[2];
        }

        internal override void WriteSystemValue(int percent)
        {
            DeviceControl(IOCTL_VIDEO_SET_DISPLAY_BRIGHTNESS, new byte[] { DISPLAY_POLICY_BOTH, (byte)percent, (byte)percent }, 0);
        }

        internal override BatteryExtenderSliderData ReadSliderData()
        {
            byte[] levels = QuerySupportedLevels();
            if (levels.Length == 0)
            {
                return null;
            }
            Array.Sort(levels);
            int step = 0;
            for (int index = 1; index < levels.Length; index++)
            {
                int difference = levels[index] - levels[index - 1];
                if (difference > 0 && (step == 0 || difference < step))
                {
                    step = difference;
                }
            }
            return new BatteryExtenderSliderData(levels[0], levels[levels.Length - 1], Math.Max(step, 1));
        }

        #endregion

        #region Private methods

        private static byte[] QuerySupportedLevels()
        {
            return DeviceControl(IOCTL_VIDEO_QUERY_SUPPORTED_BRIGHTNESS, null, MAXIMUM_LEVELS);
        }

        /// <summary>
        /// One control call on the LCD device
        /// </summary>
        /// <returns>The bytes the device answered</returns>
        private static byte[] DeviceControl(uint code, byte[] input, int outputSize)
        {
            using (SafeFileHandle lcd = CreateFile(LCD_DEVICE, GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                if (lcd.IsInvalid)
                {
                    throw new InvalidOperationException("No LCD brightness control: " + Marshal.GetLastWin32Error());
                }
                byte[] output = new byte[outputSize];
                int returned;
                if (DeviceIoControl(lcd, code, input, input == null ? 0 : input.Length, output, outputSize, out returned, IntPtr.Zero) == false)
                {
                    throw new InvalidOperationException("LCD brightness control failed: " + Marshal.GetLastWin32Error());
                }
                Array.Resize(ref output, returned);
                return output;
            }
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
            uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, byte[] inBuffer, int inBufferSize,
            byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        #endregion
    }

    /// <summary>
    /// Keyboard illumination while the Battery Extender is on, through the BIOS keyboard call
    /// </summary>
    public class KeyboardIlluminationSetting : BatteryExtenderSliderSetting
    {
        #region Constants

        private const bool DEFAULT_IS_SELECTED = true;
        private const int DEFAULT_USER_VALUE = 0;

        private const ushort KEYBOARD_ILLUMINATION_CLASS = (ushort)CallingInterfaceClassValueEnum.DA_CLASS_04;
        private const ushort KEYBOARD_ILLUMINATION_SELECTOR = 11;

        /// <summary>
        /// The set call takes the light level in cbArg3 byte 2, where the state call answers it in cbRes3
        /// </summary>
        private const int LIGHT_LEVEL_SHIFT = 16;

        #endregion

        internal KeyboardIlluminationSetting()
            : base(BatteryExtenderSettingsType.KeyboardIllumination, DEFAULT_IS_SELECTED, DEFAULT_USER_VALUE)
        {
        }

        #region Overrides

        internal override bool IsSupportedBySystem()
        {
            bool flagged = ComponentServiceClient.GetSmbiosTables<SmbiosTableMiscellaneousBiosFlags>()
                .Exists(table => table.IsFeatureSupported(MiscellaneousBiosFeatureEnum.KeyboardIlluminationSupported));
            return flagged && ReadFeatureInformation().Levels > 0;
        }

        internal override int? ReadSystemValue()
        {
            int levels = ReadFeatureInformation().Levels;
            KeyboardIlluminationCurrentState state = ReadCurrentState();
            return levels > 0 ? state.LightLevel * PERCENT_MAXIMUM / levels : (int?)null;
        }

        internal override void WriteSystemValue(int percent)
        {
            int levels = ReadFeatureInformation().Levels;
            if (levels <= 0)
            {
                throw new InvalidOperationException("The keyboard has no illumination levels");
            }
            int level = (percent * levels + PERCENT_MAXIMUM / 2) / PERCENT_MAXIMUM;

            // the new state is the current one with another light level
            DA_CALL_KEYBOARD_ILLUMINATION_STATE state = ReadCurrentState().ToStruct();
            state.Subcommand = (byte)KeyboardIlluminationSubcommands.SetNewState;
            state.NewMode = state.CurrentMode;
            state.NewIlluminationTriggers = state.ActiveTriggers;
            state.NewTimeout = state.Timeout;
            state.cbArg3 = state.CurrentALSThreshold | ((uint)level << LIGHT_LEVEL_SHIFT);
            byte[] buffer = ComponentServiceClient.CreateBuffer(KEYBOARD_ILLUMINATION_CLASS, KEYBOARD_ILLUMINATION_SELECTOR);
            ComponentServiceClient.Write(buffer, state);
            ComponentServiceClient.ExecuteOrThrow(ref buffer);
        }

        internal override BatteryExtenderSliderData ReadSliderData()
        {
            int levels = ReadFeatureInformation().Levels;
            return levels > 0 ? new BatteryExtenderSliderData(0, PERCENT_MAXIMUM, PERCENT_MAXIMUM / levels) : null;
        }

        #endregion

        #region Private methods

        private static byte[] Call(KeyboardIlluminationSubcommands subcommand)
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(KEYBOARD_ILLUMINATION_CLASS, KEYBOARD_ILLUMINATION_SELECTOR);
            buffer[CBARG1_OFFSET] = (byte)subcommand;
            ComponentServiceClient.ExecuteOrThrow(ref buffer);
            return buffer;
        }

        private static KeyboardIlluminationFeatureInformation ReadFeatureInformation()
        {
            return new KeyboardIlluminationFeatureInformation(Call(KeyboardIlluminationSubcommands.GetFeatureInformation));
        }

        private static KeyboardIlluminationCurrentState ReadCurrentState()
        {
            return new KeyboardIlluminationCurrentState(Call(KeyboardIlluminationSubcommands.GetCurrentState));
        }

        #endregion
    }

    #endregion

    #region Settings applied by the service

    /// <summary>
    /// Reduced processor power while the Battery Extender is on
    /// </summary>
    public class ReduceCPUPowerSetting : BatteryExtenderSetting<int>
    {
        internal ReduceCPUPowerSetting()
            : base(BatteryExtenderSettingsType.ReduceCPUPower, true)
        {
        }
    }

    /// <summary>
    /// Muted sound while the Battery Extender is on
    /// </summary>
    public class MuteSoundSetting : BatteryExtenderSetting<bool>
    {
        internal MuteSoundSetting()
            : base(BatteryExtenderSettingsType.MuteSound, true)
        {
        }
    }

    /// <summary>
    /// Bluetooth off while the Battery Extender is on
    /// </summary>
    public class DisableBluetoothSetting : BatteryExtenderSetting<bool>
    {
        internal DisableBluetoothSetting()
            : base(BatteryExtenderSettingsType.DisableBluetooth, false)
        {
        }

        internal override bool IsSupportedBySystem()
        {
            return IsRadioInstalled(WifiDevicesInfo.BluetoothSupported | WifiDevicesInfo.BluetoothInstalled);
        }
    }

    /// <summary>
    /// WLAN off while the Battery Extender is on
    /// </summary>
    public class DisableWLANSetting : BatteryExtenderSetting<bool>
    {
        internal DisableWLANSetting()
            : base(BatteryExtenderSettingsType.DisableWLAN, false)
        {
        }

        internal override bool IsSupportedBySystem()
        {
            return IsRadioInstalled(WifiDevicesInfo.WLANSupported | WifiDevicesInfo.WLANInstalled);
        }
    }

    /// <summary>
    /// WWAN off while the Battery Extender is on
    /// </summary>
    public class DisableWWANSetting : BatteryExtenderSetting<bool>
    {
        internal DisableWWANSetting()
            : base(BatteryExtenderSettingsType.DisableWWAN, false)
        {
        }

        internal override bool IsSupportedBySystem()
        {
            return IsRadioInstalled(WifiDevicesInfo.WWANSupported | WifiDevicesInfo.WWANInstalled);
        }
    }

    /// <summary>
    /// WiGig off while the Battery Extender is on
    /// </summary>
    public class DisableWiGigSetting : BatteryExtenderSetting<bool>
    {
        internal DisableWiGigSetting()
            : base(BatteryExtenderSettingsType.DisableWiGig, false)
        {
        }

        internal override bool IsSupportedBySystem()
        {
            return IsRadioInstalled(WifiDevicesInfo.WiGigSupported | WifiDevicesInfo.WiGigInstalled);
        }
    }

    #endregion
}
