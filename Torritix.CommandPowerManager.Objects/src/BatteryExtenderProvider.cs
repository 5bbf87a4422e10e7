/*
 * The Battery Extender: a mode that stretches the time on battery. Its state is the registry value
 * BatteryExtenderIsOn (read in-process, written through the ComponentService); its executor is the
 * service dcpm-notify, started with the system while the mode is on and stopped when it is off. The
 * mode is refused on AC power unless AllowBEonAC is set. The provider applies the two settings that
 * have a system value (screen brightness and keyboard illumination) when asked to, keeping the
 * system's own values as cached values to restore. A process-local working flag and a named system
 * mutex, shared with the executor, keep the programs from changing the settings at the same time.
 * The power adapter state comes from the OS (GetSystemPowerStatus, SystemEvents) or, in simulation
 * mode, from the simulator's file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Service;
using Torritix.CommandPowerManager.Utilities;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// The Battery Extender mode and its settings
    /// </summary>
    public class BatteryExtenderProvider
    {
        #region Constants

        /// <summary>
        /// Mutex shared by the programs and the executor while they change the settings
        /// </summary>
        private const string BATTERY_EXTENDER_MUTEX_NAME = @"Global\Torritix.CommandPowerManager.BatteryExtender";

        /// <summary>
        /// How long a switch asked for by the user waits for the executor to free the mutex
        /// </summary>
        private const int INTERACTIVE_MUTEX_TIMEOUT = 5000;

        private const byte AC_LINE_ONLINE = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Working flag of this process (1 = taken)
        /// </summary>
        private static int _isWorking;

        private readonly object _lock = new object();
        private Mutex _mutex;
        private bool _watchingPowerStatus;
        private bool _lastPowerAdapterConnected;
        private FileSystemWatcher _simulationFileWatcher;

        private readonly ScreenBrightnessSetting _screenBrightnessSetting = new ScreenBrightnessSetting();
        private readonly KeyboardIlluminationSetting _keyboardIlluminationSetting = new KeyboardIlluminationSetting();
        private readonly ReduceCPUPowerSetting _reduceCpuPowerSetting = new ReduceCPUPowerSetting();
        private readonly MuteSoundSetting _muteSoundSetting = new MuteSoundSetting();
        private readonly DisableBluetoothSetting _disableBluetoothSetting = new DisableBluetoothSetting();
        private readonly DisableWLANSetting _disableWlanSetting = new DisableWLANSetting();
        private readonly DisableWWANSetting _disableWwanSetting = new DisableWWANSetting();
        private readonly DisableWiGigSetting _disableWiGigSetting = new DisableWiGigSetting();

        #endregion

        #region Constructors and events

        /// <summary>
        /// A provider; reads and writes go to the registry and the ComponentService when asked for
        /// </summary>
        public BatteryExtenderProvider()
        {
        }

        /// <summary>
        /// Raised while the power status is watched, when the power adapter is connected or removed
        /// </summary>
        public event EventHandler OnPowerStatusChanged;

        #endregion

        #region Support

        /// <summary>
        /// True when the system supports at least one of the Battery Extender settings
        /// </summary>
        internal static bool IsSupported()
        {
            BatteryExtenderProvider provider = new BatteryExtenderProvider();
            return provider.ReduceCpuPowerSetting.IsSupported || provider.MuteSoundSetting.IsSupported
                || provider.ScreenBrightnessSetting.IsSupported || provider.KeyboardIlluminationSetting.IsSupported
                || provider.DisableBluetoothSetting.IsSupported || provider.DisableWlanSetting.IsSupported
                || provider.DisableWwanSetting.IsSupported || provider.DisableWiGigSetting.IsSupported;
        }

        #endregion

        #region State

        /// <summary>
        /// True when the Battery Extender is on
        /// </summary>
        public bool IsActive
        {
            get
            {
                return RegistryCalls.BatteryExtender.GetBatteryExtenderIsOnValue(false);
            }
        }

        /// <summary>
        /// True when the Battery Extender may be on while the system runs on AC power
        /// </summary>
        public bool AllowBEonAC
        {
            get
            {
                return RegistryCalls.BatteryExtender.GetAllowBEonACValue(false);
            }
        }

        /// <summary>
        /// True when the system runs on AC power
        /// </summary>
        public bool IsPowerAdapterConnected
        {
            get
            {
                return ReadPowerAdapterConnected();
            }
        }

        #endregion

        #region Switching

        /// <summary>
        /// Turns the Battery Extender on or off: its state, its service dcpm-notify and the service's
        /// start type, and with applySettings the settings this provider applies; turning off puts back
        /// the system values kept when they were applied
        /// </summary>
        /// <param name="action">On or off</param>
        /// <param name="interactive">True when the user asks: the switch waits for the executor to free the Battery Extender mutex</param>
        /// <param name="applySettings">True to apply the selected settings when turning on</param>
        /// <returns>Success; UnsupportedOnAC when turning on is refused on AC power; Busy when the mutex stays taken; Failure otherwise</returns>
        public BatteryExtenderStatusCode TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType action, bool interactive = false, bool applySettings = false)
        {
            bool mutexTaken = false;
            try
            {
                if (interactive)
                {
                    BatteryExtenderStatusCode status = AquireBatteryExtenderMutex(INTERACTIVE_MUTEX_TIMEOUT);
                    if (status != BatteryExtenderStatusCode.Success)
                    {
                        return status;
                    }
                    mutexTaken = true;
                }
                return action == BatteryExtenderActionType.TurnOn ? TurnOn(applySettings) : TurnOff();
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText(String.Format("Unable to carry out {0} of the Battery Extender", action), ex, "OBJ-BE1", EventLogEntryType.Error);
                return BatteryExtenderStatusCode.Failure;
            }
            finally
            {
                if (mutexTaken)
                {
                    ReleaseBatteryExtenderMutex();
                }
            }
        }

        #endregion

        #region Working flag and mutex

        /// <summary>
        /// Takes the working flag of this process
        /// </summary>
        /// <returns>False when it is taken already</returns>
        public bool AcquireWorkingFlag()
        {
            return Interlocked.CompareExchange(ref _isWorking, 1, 0) == 0;
        }

        /// <summary>
        /// Frees the working flag of this process
        /// </summary>
        public void FreeIsWorkingFlag()
        {
            Interlocked.Exchange(ref _isWorking, 0);
        }

        /// <summary>
        /// Takes the Battery Extender mutex, shared with the executor; the thread that takes it releases it
        /// </summary>
        /// <param name="timeout">Milliseconds to wait</param>
        /// <returns>Success, Busy when it stays taken, Failure when it cannot be opened</returns>
        public BatteryExtenderStatusCode AquireBatteryExtenderMutex(int timeout)
        {
            try
            {
                Mutex mutex;
                lock (_lock)
                {
                    mutex = _mutex ?? (_mutex = new Mutex(false, BATTERY_EXTENDER_MUTEX_NAME));
                }
                bool acquired;
                try
                {
                    acquired = mutex.WaitOne(timeout);
                }
                catch (AbandonedMutexException)
                {
                    // the owner ended without releasing it: the mutex is ours now
                    acquired = true;
                }
                return acquired ? BatteryExtenderStatusCode.Success : BatteryExtenderStatusCode.Busy;
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to open the Battery Extender mutex", ex, "OBJ-BE2", EventLogEntryType.Error);
                return BatteryExtenderStatusCode.Failure;
            }
        }

        /// <summary>
        /// Releases the Battery Extender mutex taken by this thread
        /// </summary>
        public void ReleaseBatteryExtenderMutex()
        {
            try
            {
                if (_mutex != null)
                {
                    _mutex.ReleaseMutex();
                }
            }
            catch (ApplicationException ex)
            {
                Logger.TryWriteLogText("The Battery Extender mutex was not taken by this thread", ex, "OBJ-BE3", EventLogEntryType.Warning);
            }
        }

        #endregion

        #region Power status watch

        /// <summary>
        /// Starts raising OnPowerStatusChanged when the power adapter is connected or removed
        /// </summary>
        /// <param name="notifyCurrentStatus">True to raise the event once at the start as well</param>
        public void StartPowerStatusWatch(bool notifyCurrentStatus)
        {
            lock (_lock)
            {
                if (_watchingPowerStatus == false)
                {
                    _lastPowerAdapterConnected = ReadPowerAdapterConnected();
                    string simulationFile = GetSimulationFile();
                    if (simulationFile != null)
                    {
                        _simulationFileWatcher = new FileSystemWatcher(Path.GetDirectoryName(simulationFile), Path.GetFileName(simulationFile));
                        _simulationFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                        _simulationFileWatcher.Changed += OnSimulationFileChanged;
                        _simulationFileWatcher.EnableRaisingEvents = true;
                    }
                    else
                    {
                        SystemEvents.PowerModeChanged += OnPowerModeChanged;
                    }
                    _watchingPowerStatus = true;
                }
            }

            if (notifyCurrentStatus)
            {
                RaisePowerStatusChanged();
            }
        }

        /// <summary>
        /// Stops the power status watch
        /// </summary>
        public void StopPowerStatusWatch()
        {
            lock (_lock)
            {
                if (_watchingPowerStatus)
                {
                    if (_simulationFileWatcher != null)
                    {
                        _simulationFileWatcher.Dispose();
                        _simulationFileWatcher = null;
                    }
                    else
                    {
                        SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                    }
                    _watchingPowerStatus = false;
                }
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Screen brightness on battery
        /// </summary>
        public ScreenBrightnessSetting ScreenBrightnessSetting
        {
            get { return _screenBrightnessSetting; }
        }

        /// <summary>
        /// Keyboard illumination on battery
        /// </summary>
        public KeyboardIlluminationSetting KeyboardIlluminationSetting
        {
            get { return _keyboardIlluminationSetting; }
        }

        /// <summary>
        /// Reduced processor power
        /// </summary>
        public ReduceCPUPowerSetting ReduceCpuPowerSetting
        {
            get { return _reduceCpuPowerSetting; }
        }

        /// <summary>
        /// Muted sound
        /// </summary>
        public MuteSoundSetting MuteSoundSetting
        {
            get { return _muteSoundSetting; }
        }

        /// <summary>
        /// Bluetooth radio off
        /// </summary>
        public DisableBluetoothSetting DisableBluetoothSetting
        {
            get { return _disableBluetoothSetting; }
        }

        /// <summary>
        /// WLAN radio off
        /// </summary>
        public DisableWLANSetting DisableWlanSetting
        {
            get { return _disableWlanSetting; }
        }

        /// <summary>
        /// WWAN radio off
        /// </summary>
        public DisableWWANSetting DisableWwanSetting
        {
            get { return _disableWwanSetting; }
        }

        /// <summary>
        /// WiGig radio off
        /// </summary>
        public DisableWiGigSetting DisableWiGigSetting
        {
            get { return _disableWiGigSetting; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// True when the system runs on AC power: the OS power status, or the simulator's file
        /// </summary>
        internal static bool ReadPowerAdapterConnected()
        {
            Sim.BiosSimulationConfig simulation = ComponentServiceClient.ReadSimulationConfig();
            if (simulation != null)
            {
                return simulation.PlatformStateInfo.IsSystemPluggedIn;
            }
            try
            {
                return BatteryInfoProvider.ReadPowerStatus().ACLineStatus == AC_LINE_ONLINE;
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to read the power status", ex, "OBJ-BE4", EventLogEntryType.Error);
                return false;
            }
        }

        #endregion

        #region Private methods

        private BatteryExtenderStatusCode TurnOn(bool applySettings)
        {
            if (IsPowerAdapterConnected && AllowBEonAC == false)
            {
                return BatteryExtenderStatusCode.UnsupportedOnAC;
            }

            ComponentService service = ComponentServiceClient.Service;
            if (service.ModifyBatteryExtenderService(BatteryExtenderServiceAction.SetAutoStartWithSystem) == false)
            {
                Logger.TryWriteLogText("The Battery Extender service is not installed", EventLogEntryType.Error, "OBJ-BE5");
                return BatteryExtenderStatusCode.Failure;
            }

            bool wasActive = IsActive;
            service.SetBatteryExtenderIsOn(true);
            if (applySettings && wasActive == false)
            {
                _screenBrightnessSetting.ApplyBatteryExtenderValue();
                _keyboardIlluminationSetting.ApplyBatteryExtenderValue();
            }
            if (service.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StartService) == false)
            {
                Logger.TryWriteLogText("The Battery Extender service was not started (it may run already)", EventLogEntryType.Warning, "OBJ-BE6");
            }
            return BatteryExtenderStatusCode.Success;
        }

        private BatteryExtenderStatusCode TurnOff()
        {
            ComponentService service = ComponentServiceClient.Service;
            bool wasActive = IsActive;
            service.SetBatteryExtenderIsOn(false);
            if (wasActive)
            {
                _screenBrightnessSetting.RestoreSystemValue();
                _keyboardIlluminationSetting.RestoreSystemValue();
            }
            if (service.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StopService) == false)
            {
                Logger.TryWriteLogText("The Battery Extender service was not stopped (it may be stopped already)", EventLogEntryType.Warning, "OBJ-BE7");
            }
            if (service.ModifyBatteryExtenderService(BatteryExtenderServiceAction.SetDemandStartWithSystem) == false)
            {
                Logger.TryWriteLogText("Unable to set the Battery Extender service to start on demand", EventLogEntryType.Warning, "OBJ-BE8");
            }
            return BatteryExtenderStatusCode.Success;
        }

        private static string GetSimulationFile()
        {
            Sim.BiosSimulationConfig simulation = ComponentServiceClient.ReadSimulationConfig();
            return simulation != null ? Path.GetFullPath(simulation.FilePath) : null;
        }

        private void OnSimulationFileChanged(object sender, FileSystemEventArgs e)
        {
            RaiseIfPowerStatusChanged();
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.StatusChange)
            {
                RaiseIfPowerStatusChanged();
            }
        }

        private void RaiseIfPowerStatusChanged()
        {
            bool connected = ReadPowerAdapterConnected();
            lock (_lock)
            {
                if (connected == _lastPowerAdapterConnected)
                {
                    return;
                }
                _lastPowerAdapterConnected = connected;
            }
            RaisePowerStatusChanged();
        }

        private void RaisePowerStatusChanged()
        {
            EventHandler handler = OnPowerStatusChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
