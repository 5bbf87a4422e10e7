/*
 * Thermal management: the thermal modes the BIOS supports and the one it runs in, active acoustic
 * control (AAC), the administrator's thermal policies and the active power scheme of the OS.
 * The thermal information call (class 17, selector 0x13, command 0) answers the supported thermal
 * modes and AAC modes in cbRes2 (bytes 0 and 1) and the current mode, per-mode AAC configuration,
 * enabled AAC modes and fan failure mode in cbRes3 (bytes 0 to 3); the set call (command 1) takes the
 * mode and the AAC modes in cbArg2 (bytes 0 and 1). Modes and AAC modes are thermal table bits.
 * The active power scheme comes from the Windows power API; in simulation mode it is the first line
 * of the file that RegistryPath.PowerPlansSimPath names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Thermal modes, active acoustic control and the power scheme
    /// </summary>
    public class ThermalManagementProvider
    {
        #region Constants

        private const ushort THERMAL_CLASS = (ushort)CallingInterfaceClassValueEnum.DA_CLASS_17;
        private const ushort THERMAL_SELECTOR = 0x13;
        private const byte COMMAND_GET_INFORMATION = 0;
        private const byte COMMAND_SET_MODE = 1;

        private const int CBARG1_OFFSET = 4;
        private const int CBARG2_OFFSET = 8;
        private const int CBRES2_OFFSET = 0x18;
        private const int CBRES3_OFFSET = 0x1C;

        private const uint DEVICE_NOTIFY_CALLBACK = 2;
        private const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// The modes a system can run in, one thermal table bit each
        /// </summary>
        private static readonly ThermalModes[] SINGLE_MODES = { ThermalModes.Balanced, ThermalModes.Cool, ThermalModes.Quiet, ThermalModes.Ultra };

        /// <summary>
        /// Power setting that changes with the active power scheme (GUID_ACTIVE_POWERSCHEME)
        /// </summary>
        private static readonly Guid ACTIVE_POWER_SCHEME_SETTING = new Guid("31F9F286-5084-42FE-B720-2B0264993763");

        #endregion

        #region Fields

        private readonly object _lock = new object();
        private bool _watchingPowerSettings;
        private FileSystemWatcher _powerPlanFileWatcher;
        private DeviceNotifyCallbackRoutine _powerSettingCallback;
        private IntPtr _powerSettingRecipient = IntPtr.Zero;
        private IntPtr _powerSettingRegistration = IntPtr.Zero;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the active power scheme changes, once LoadPowerSettingChangeEvents has run
        /// </summary>
        public event PowerSettingChangedEventHandler PowerSettingChanged;

        #endregion

        #region Support

        /// <summary>
        /// True when the BIOS answers the thermal information call with at least one thermal mode
        /// </summary>
        internal static bool IsSupported()
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(THERMAL_CLASS, THERMAL_SELECTOR);
            buffer[CBARG1_OFFSET] = COMMAND_GET_INFORMATION;
            return ComponentServiceClient.Execute(ref buffer) == ErrorEnum.NoError && new ThermalTables(buffer).IsFeatureSupported;
        }

        #endregion

        #region Thermal modes

        /// <summary>
        /// The thermal mode the system runs in; Unknown when the BIOS does not tell
        /// </summary>
        public ThermalModes CurrentThermalMode
        {
            get
            {
                ThermalInformation information = TryReadThermalInformation();
                return information == null ? ThermalModes.Unknown : (ThermalModes)information.Tables.CurrentThermalMode;
            }
        }

        /// <summary>
        /// The thermal modes the system supports (flags); Unknown when the BIOS does not tell
        /// </summary>
        public ThermalModes SupportedThermalModes
        {
            get
            {
                ThermalInformation information = TryReadThermalInformation();
                return information == null ? ThermalModes.Unknown : (ThermalModes)information.Tables.SupportedThermalModes;
            }
        }

        /// <summary>
        /// The supported thermal modes that the policies leave to choose: a mode whose policy value
        /// TMMode&lt;Mode&gt; is set to false is left out
        /// </summary>
        /// <returns>One entry per mode</returns>
        public List<ThermalModes> AvailableThermalModes()
        {
            ThermalModes supported = SupportedThermalModes;
            List<ThermalModes> modes = new List<ThermalModes>();
            foreach (ThermalModes mode in SINGLE_MODES)
            {
                if ((supported & mode) == mode && RegistryPath.ReadValue(Policy.ThermalSettingValuePath(ToPolicyMode(mode)), true))
                {
                    modes.Add(mode);
                }
            }
            return modes;
        }

        /// <summary>
        /// Puts the system in a thermal mode. A value that is not one supported mode is refused: no
        /// call is made and CurrentThermalMode stays as it was.
        /// </summary>
        /// <param name="mode">One thermal mode</param>
        /// <param name="aacMode">Acoustic control for the new mode, null to keep the current AAC modes</param>
        /// <exception cref="InvalidOperationException">The BIOS did not carry out the call</exception>
        public void SetThermalMode(ThermalModes mode, AACModeOptions? aacMode = null)
        {
            ThermalInformation information = ReadThermalInformation();
            ThermalModes supported = (ThermalModes)information.Tables.SupportedThermalModes;
            if (Array.IndexOf(SINGLE_MODES, mode) < 0 || (supported & mode) != mode)
            {
                Logger.TryWriteLogText(String.Format("Thermal mode {0} is refused: the system supports {1}", mode, supported), EventLogEntryType.Warning, "OBJ-TM3");
                return;
            }

            byte aacModes = information.CurrentAACModes;
            if (aacMode.HasValue && aacMode.Value != AACModeOptions.NotAvailable && IsAACAvailable(information, mode))
            {
                aacModes = GetAACModes(information, mode, aacMode.Value == AACModeOptions.Automatic);
            }
            WriteThermalMode(mode, aacModes);
        }

        /// <summary>
        /// True when a policy sets the thermal mode
        /// </summary>
        public bool IsThermalModeReadOnly
        {
            get
            {
                return ThermalModePolicyValue != ThermalModes.Unknown;
            }
        }

        /// <summary>
        /// The thermal mode the policy TMMode sets (Balanced = 1 ... Ultra = 4); Unknown without policy
        /// </summary>
        public ThermalModes ThermalModePolicyValue
        {
            get
            {
                int value = RegistryPath.ReadValue(Policy.ThermalManagementValuePath(Policy.ThermalManagementSetting.Mode), 0);
                return Enum.IsDefined(typeof(Policy.ThermalModes), value) ? SINGLE_MODES[value - (int)Policy.ThermalModes.Balanced] : ThermalModes.Unknown;
            }
        }

        /// <summary>
        /// True when the fan has failed and the BIOS runs its fan failure mode
        /// </summary>
        public bool FailureMode
        {
            get
            {
                ThermalInformation information = TryReadThermalInformation();
                return information != null && information.Tables.FanFailureMode != FanFailureModes.None;
            }
        }

        #endregion

        #region Active acoustic control

        /// <summary>
        /// Acoustic control of the current thermal mode: NotAvailable when the system has none for it,
        /// Automatic when it is on, Manual when it is off. Setting it keeps the thermal mode.
        /// </summary>
        public AACModeOptions AACMode
        {
            get
            {
                ThermalInformation information = TryReadThermalInformation();
                if (information == null)
                {
                    return AACModeOptions.NotAvailable;
                }
                ThermalModes mode = (ThermalModes)information.Tables.CurrentThermalMode;
                if (IsAACAvailable(information, mode) == false)
                {
                    return AACModeOptions.NotAvailable;
                }
                byte enabled = information.IndividualAACConfiguration ? (byte)(information.CurrentAACModes & (byte)mode) : information.CurrentAACModes;
                return enabled != 0 ? AACModeOptions.Automatic : AACModeOptions.Manual;
            }
            set
            {
                ThermalInformation information = ReadThermalInformation();
                ThermalModes mode = (ThermalModes)information.Tables.CurrentThermalMode;
                if (value == AACModeOptions.NotAvailable || IsAACAvailable(information, mode) == false)
                {
                    Logger.TryWriteLogText(String.Format("Acoustic control {0} is refused in thermal mode {1}", value, mode), EventLogEntryType.Warning, "OBJ-TM4");
                    return;
                }
                WriteThermalMode(mode, GetAACModes(information, mode, value == AACModeOptions.Automatic));
            }
        }

        /// <summary>
        /// True when the policy TMActiveAcousticControl sets the acoustic control
        /// </summary>
        public bool IsAACReadOnly
        {
            get
            {
                return AACPolicyValue.HasValue;
            }
        }

        /// <summary>
        /// The acoustic control the policy TMActiveAcousticControl sets (true = on); null without policy
        /// </summary>
        public bool? AACPolicyValue
        {
            get
            {
                object value = RegistryPath.ReadValue<object>(Policy.ThermalManagementValuePath(Policy.ThermalManagementSetting.ActiveAcousticControl), null);
                if (value == null)
                {
                    return null;
                }
                int number;
                bool isOn;
                if (Int32.TryParse(value.ToString(), out number))
                {
                    return number != 0;
                }
                return Boolean.TryParse(value.ToString(), out isOn) ? isOn : (bool?)null;
            }
        }

        #endregion

        #region Power scheme

        /// <summary>
        /// The active power scheme of the system
        /// </summary>
        /// <returns>Its name, or an empty string when it cannot be read</returns>
        public string GetSystemPowerPlan()
        {
            return ReadActivePowerScheme();
        }

        /// <summary>
        /// Reads the active power scheme again, after PowerSettingChanged
        /// </summary>
        /// <returns>Its name, or an empty string when it cannot be read</returns>
        public string UpdateActivePowerScheme()
        {
            return ReadActivePowerScheme();
        }

        /// <summary>
        /// Starts watching the active power scheme; PowerSettingChanged is raised on each change.
        /// Later calls keep the watch that runs.
        /// </summary>
        public void LoadPowerSettingChangeEvents()
        {
            lock (_lock)
            {
                if (_watchingPowerSettings)
                {
                    return;
                }
                try
                {
                    string simulatedPlanFile = GetSimulatedPowerPlanFile();
                    if (simulatedPlanFile != null)
                    {
                        _powerPlanFileWatcher = new FileSystemWatcher(Path.GetDirectoryName(Path.GetFullPath(simulatedPlanFile)), Path.GetFileName(simulatedPlanFile));
                        _powerPlanFileWatcher.Changed += (sender, e) => OnPowerSettingChanged();
                        _powerPlanFileWatcher.Created += (sender, e) => OnPowerSettingChanged();
                        _powerPlanFileWatcher.EnableRaisingEvents = true;
                    }
                    else
                    {
                        RegisterPowerSchemeNotification();
                    }
                    _watchingPowerSettings = true;
                }
                catch (Exception ex)
                {
                    Logger.TryWriteLogText("Unable to watch the active power scheme", ex, "OBJ-TM5", EventLogEntryType.Error);
                }
            }
        }

        /// <summary>
        /// Opens the power options of the control panel
        /// </summary>
        public void LaunchControlPanelPowerOptions()
        {
            using (Process.Start("control.exe", "powercfg.cpl"))
            {
            }
        }

        #endregion

        #region Private methods

        private static ThermalInformation ReadThermalInformation()
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(THERMAL_CLASS, THERMAL_SELECTOR);
            buffer[CBARG1_OFFSET] = COMMAND_GET_INFORMATION;
            ComponentServiceClient.ExecuteOrThrow(ref buffer);
            return new ThermalInformation(buffer);
        }

        private static ThermalInformation TryReadThermalInformation()
        {
            try
            {
                ThermalInformation information = ReadThermalInformation();
                if (information.Tables.Error != ErrorEnum.NoError)
                {
                    throw new InvalidOperationException("Thermal information out of range: " + information.Tables.Error);
                }
                return information;
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to read the thermal information", ex, "OBJ-TM1", EventLogEntryType.Error);
                return null;
            }
        }

        private static void WriteThermalMode(ThermalModes mode, byte aacModes)
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(THERMAL_CLASS, THERMAL_SELECTOR);
            buffer[CBARG1_OFFSET] = COMMAND_SET_MODE;
            buffer[CBARG2_OFFSET] = (byte)mode;
            buffer[CBARG2_OFFSET + 1] = aacModes;
            ComponentServiceClient.ExecuteOrThrow(ref buffer);
        }

        /// <summary>
        /// With per-mode AAC configuration a mode has acoustic control when its bit is among the
        /// supported AAC modes; otherwise the control is global and exists when any AAC mode does
        /// </summary>
        private static bool IsAACAvailable(ThermalInformation information, ThermalModes mode)
        {
            return information.IndividualAACConfiguration ? (information.SupportedAACModes & (byte)mode) != 0 : information.SupportedAACModes != 0;
        }

        /// <summary>
        /// The AAC modes to write so that acoustic control is on or off for a mode
        /// </summary>
        private static byte GetAACModes(ThermalInformation information, ThermalModes mode, bool on)
        {
            if (information.IndividualAACConfiguration == false)
            {
                return on ? information.SupportedAACModes : (byte)0;
            }
            byte bit = (byte)((byte)mode & information.SupportedAACModes);
            return on ? (byte)(information.CurrentAACModes | bit) : (byte)(information.CurrentAACModes & ~bit);
        }

        private static Policy.ThermalModes ToPolicyMode(ThermalModes mode)
        {
            return (Policy.ThermalModes)(Array.IndexOf(SINGLE_MODES, mode) + (int)Policy.ThermalModes.Balanced);
        }

        /// <summary>
        /// The simulated power plan file in simulation mode, or null when the OS gives the scheme
        /// </summary>
        private static string GetSimulatedPowerPlanFile()
        {
            if (MainProvider.SimulationMode == false)
            {
                return null;
            }
            string file = RegistryPath.ReadValue(RegistryPath.PowerPlansSimPath, String.Empty);
            return String.IsNullOrWhiteSpace(file) ? null : file;
        }

        private static string ReadActivePowerScheme()
        {
            try
            {
                string simulatedPlanFile = GetSimulatedPowerPlanFile();
                if (simulatedPlanFile != null)
                {
                    if (File.Exists(simulatedPlanFile) == false)
                    {
                        return String.Empty;
                    }
                    foreach (string line in File.ReadAllLines(simulatedPlanFile))
                    {
                        if (String.IsNullOrWhiteSpace(line) == false)
                        {
                            return line.Trim();
                        }
                    }
                    return String.Empty;
                }

                IntPtr scheme;
                uint result = PowerGetActiveScheme(IntPtr.Zero, out scheme);
                if (result != ERROR_SUCCESS)
                {
                    throw new InvalidOperationException("PowerGetActiveScheme failed: " + result);
                }
                try
                {
                    uint size = 0;
                    result = PowerReadFriendlyName(IntPtr.Zero, scheme, IntPtr.Zero, IntPtr.Zero, null, ref size);
                    byte[] name = new byte[size];
                    if (result == ERROR_SUCCESS)
                    {
                        result = PowerReadFriendlyName(IntPtr.Zero, scheme, IntPtr.Zero, IntPtr.Zero, name, ref size);
                    }
                    if (result != ERROR_SUCCESS)
                    {
                        throw new InvalidOperationException("PowerReadFriendlyName failed: " + result);
                    }
                    return Encoding.Unicode.GetString(name).TrimEnd('\0');
                }
                finally
                {
                    LocalFree(scheme);
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to read the active power scheme", ex, "OBJ-TM2", EventLogEntryType.Error);
                return String.Empty;
            }
        }

        private void RegisterPowerSchemeNotification()
        {
            // The callback and the recipient block stay alive as long as the registration
            _powerSettingCallback = (context, type, setting) =>
            {
                OnPowerSettingChanged();
                return ERROR_SUCCESS;
            };
            DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS parameters = new DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS { Callback = _powerSettingCallback, Context = IntPtr.Zero };
            _powerSettingRecipient = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS)));
            Marshal.StructureToPtr(parameters, _powerSettingRecipient, false);

            Guid setting = ACTIVE_POWER_SCHEME_SETTING;
            uint result = PowerSettingRegisterNotification(ref setting, DEVICE_NOTIFY_CALLBACK, _powerSettingRecipient, out _powerSettingRegistration);
            if (result != ERROR_SUCCESS)
            {
                throw new InvalidOperationException("PowerSettingRegisterNotification failed: " + result);
            }
        }

        private void OnPowerSettingChanged()
        {
            PowerSettingChangedEventHandler handler = PowerSettingChanged;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion

        #region Native methods

        private delegate uint DeviceNotifyCallbackRoutine(IntPtr context, uint type, IntPtr setting);

        [StructLayout(LayoutKind.Sequential)]
        private struct DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS
        {
            public DeviceNotifyCallbackRoutine Callback;
            public IntPtr Context;
        }

        [DllImport("powrprof.dll")]
        private static extern uint PowerGetActiveScheme(IntPtr userRootPowerKey, out IntPtr activePolicyGuid);

        [DllImport("powrprof.dll")]
        private static extern uint PowerReadFriendlyName(IntPtr rootPowerKey, IntPtr schemeGuid, IntPtr subGroupOfPowerSettingsGuid, IntPtr powerSettingGuid, byte[] buffer, ref uint bufferSize);

        [DllImport("powrprof.dll")]
        private static extern uint PowerSettingRegisterNotification(ref Guid settingGuid, uint flags, IntPtr recipient, out IntPtr registrationHandle);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr memory);

        #endregion

        #region Thermal information

        /// <summary>
        /// The answer of the thermal information call: the thermal tables and the AAC bytes
        /// </summary>
        private sealed class ThermalInformation
        {
            internal ThermalInformation(byte[] buffer)
            {
                Tables = new ThermalTables(buffer);
                SupportedAACModes = buffer[CBRES2_OFFSET + 1];
                IndividualAACConfiguration = buffer[CBRES3_OFFSET + 1] != 0;
                CurrentAACModes = buffer[CBRES3_OFFSET + 2];
            }

            internal ThermalTables Tables { get; private set; }

            internal byte SupportedAACModes { get; private set; }

            internal bool IndividualAACConfiguration { get; private set; }

            internal byte CurrentAACModes { get; private set; }
        }

        #endregion
    }
}
