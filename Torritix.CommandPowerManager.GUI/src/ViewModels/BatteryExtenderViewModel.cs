using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Resources;
using System.Threading;

using Torritix.Clarity.MVVM;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.Objects;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.CommandPowerManager.GUI.Views;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    public class BatteryExtenderViewModel : ViewModel
    {
        #region Constants
        /// <summary>
        /// Refresh Timer interval
        /// </summary>
        private const int BATTERY_EXTENDER_INFO_REFRESH_TIMER_INTERVAL = 5000; // in milliseconds
        private const int BATTERY_EXTENDER_INFO_REFRESH_INTERVAL_MUTEX_WAIT = 500; // in milliseconds
        #endregion

        /// <summary>
        /// Provider instance that is Singleton
        /// </summary>
        private BatteryExtenderProvider _provider = null;

        private Timer _timerBatteryExtenderInfoRefresh;
        private bool _isPowerAdapterConnected;
        private bool _watchingPowerStatus;

        #region Data-Bound Methods
        public BatteryExtenderViewModel()
        {
            try
            {
                _provider = MainProvider.GetBatteryExtenderProvider(false); // do not throw exception

                IsSimulationMode = MainProvider.SimulationMode;
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM01"); // log, do not show msg box
            }

            // initialize TimerBatteryExtenderInfoRefresh, don't allow it to execute until LoadBatteryExtenderInformation method called
            _timerBatteryExtenderInfoRefresh = new Timer(RefreshBatteryExtenderInfo, null, Timeout.Infinite, Timeout.Infinite);

            // subscribe to the application's close and page navigation event
            App.OnShutdown += OnApplicationShutdown;
            App.OnPageNavigation += OnApplicationPageChange;
        }

        /// <summary>
        /// Initializes view model and loads data
        /// </summary>
        public void Initialize()
        {
            if (_provider == null) return;

            try
            {
                // instantiate setting view models
                ScreenBrightness = new ScreenBrightnessViewModel(_provider.ScreenBrightnessSetting);
                KeyboardIllumination = new KeyboardIlluminationViewModel(_provider.KeyboardIlluminationSetting);
                ReduceCpuPower = new ReduceCpuPowerViewModel(_provider.ReduceCpuPowerSetting);
                MuteSound = new MuteSoundViewModel(_provider.MuteSoundSetting);
                DisableBluetooth = new DisableBluetoothViewModel(_provider.DisableBluetoothSetting);
                DisableWlan = new DisableWlanViewModel(_provider.DisableWlanSetting);
                DisableWwan = new DisableWwanViewModel(_provider.DisableWwanSetting);
                DisableWiGig = new DisableWiGigViewModel(_provider.DisableWiGigSetting);

                _boolSettingsList.Add(MuteSound);
                _boolSettingsList.Add(DisableBluetooth);
                _boolSettingsList.Add(DisableWlan);
                _boolSettingsList.Add(DisableWwan);
                _boolSettingsList.Add(DisableWiGig);

                _intSettingsList.Add(ReduceCpuPower);

                _doubleSettingsList.Add(ScreenBrightness);
                _doubleSettingsList.Add(KeyboardIllumination);

                // subscribe to setting's property changed events to check when IsSelected is changed
                ScreenBrightness.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                KeyboardIllumination.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                ReduceCpuPower.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                MuteSound.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                DisableBluetooth.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                DisableWlan.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                DisableWwan.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);
                DisableWiGig.PropertyChanged += new PropertyChangedEventHandler(BatteryExtenderSetting_PropertyChanged);

                ErrorMessage = string.Empty;
                LoadBatteryExtenderInformation();                
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM02"); // log, do not show msg box
            }            
        }

        /// <summary>
        /// ErrorMessage to be shown at Error, Warning, or Info level
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }
        private string _errorMessage = string.Empty;

        /// <summary>
        /// SettingsErrorMessage to be shown in the red callout in Battery Extender Settings dialog
        /// </summary>
        public string SettingsErrorMessage
        {
            get
            {
                return _settingsErrorMessage;
            }
            set
            {
                _settingsErrorMessage = value;
                RaisePropertyChanged(() => SettingsErrorMessage);
            }
        }
        private string _settingsErrorMessage = string.Empty;
        
        /// <summary>
        /// If true, run in simulation mode
        /// </summary>
        public bool IsSimulationMode
        {
            get
            {
                return _isSimulationMode;
            }
            set
            {
                _isSimulationMode = value;
                RaisePropertyChanged(() => IsSimulationMode);
            }
        }
        private bool _isSimulationMode = false;

        /// <summary>
        /// If true, UI for turning On/Off Battery Extender is usable
        /// </summary>
        public bool IsEnabled 
        {
            get
            {
                return _isEnabled;
            }
            private set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }
        private bool _isEnabled = true;

        /// <summary>
        /// If true, Battery Extender is turned On
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_provider == null) return;

                ErrorMessage = string.Empty; // clear message, will reset based on result below

                // update value in BIOS
                BatteryExtenderStatusCode status = _provider.TurnOnOrOffBatteryExtenderMode((value) ? BatteryExtenderActionType.TurnOn : BatteryExtenderActionType.TurnOff, true, true);
                
                // return if on/off returned cancel, keep current state
                if (status == BatteryExtenderStatusCode.CancelledByUser)
                {                                        
                    return;
                }

                // check status and set error message
                if (status != BatteryExtenderStatusCode.Success)
                {
                    // if was going to turn ON, and unable to turn on
                    if (value)
                    {
                        ErrorMessage = (App.Current.FindResource("localBatteryExtenderProblemTurningOnWarning") as string) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
                        if (!_provider.IsActive) // this is here now because we need to return to avoid setting the state to active but no Active setting can be toggled on (which is what happens when agent is missing)
                            return;
                    } 
                    // if was going to turn OFF, and unable to turn off                    
                    else
                    {
                        ErrorMessage = (App.Current.FindResource("localBatteryExtenderProblemTurningOffWarning") as string) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
                        if (_provider.IsActive) 
                            return;
                    }
                }

                // set the value
                _isActive = value;

                // raise property changed event
                RaisePropertyChanged(() => IsActive);

                // update the IsEnabled property
                UpdateIsEnabled();
            }
        }
        private bool _isActive = false;

        public ScreenBrightnessViewModel ScreenBrightness
        {
            get
            {
                return _screenBrightness;
            }
            set
            {
                _screenBrightness = value;
                RaisePropertyChanged(() => ScreenBrightness);
            }
        }
        private ScreenBrightnessViewModel _screenBrightness = null;
        
        public KeyboardIlluminationViewModel KeyboardIllumination
        {
            get
            {
                return _keyboardIllumination;
            }
            set
            {
                _keyboardIllumination = value;
                RaisePropertyChanged(() => KeyboardIllumination);
            }
        }
        private KeyboardIlluminationViewModel _keyboardIllumination = null;

        public ReduceCpuPowerViewModel ReduceCpuPower
        {
            get
            {
                return _reduceCpuPower;
            }
            set
            {
                _reduceCpuPower = value;
                RaisePropertyChanged(() => ReduceCpuPower);
            }
        }
        private ReduceCpuPowerViewModel _reduceCpuPower = null;

        public MuteSoundViewModel MuteSound
        {
            get
            {
                return _muteSound;
            }
            set
            {
                _muteSound = value;
                RaisePropertyChanged(() => MuteSound);
            }
        }
        private MuteSoundViewModel _muteSound = null;

        public DisableBluetoothViewModel DisableBluetooth
        {
            get
            {
                return _disableBluetooth;
            }
            set
            {
                _disableBluetooth = value;
                RaisePropertyChanged(() => DisableBluetooth);
            }
        }
        private DisableBluetoothViewModel _disableBluetooth = null;

        public DisableWlanViewModel DisableWlan
        {
            get
            {
                return _disableWlan;
            }
            set
            {
                _disableWlan = value;
                RaisePropertyChanged(() => DisableWlan);
            }
        }
        private DisableWlanViewModel _disableWlan = null;

        public DisableWwanViewModel DisableWwan
        {
            get
            {
                return _disableWwan;
            }
            set
            {
                _disableWwan = value;
                RaisePropertyChanged(() => DisableWwan);
            }
        }
        private DisableWwanViewModel _disableWwan = null;

        public DisableWiGigViewModel DisableWiGig
        {
            get
            {
                return _disableWiGig;
            }
            set
            {
                _disableWiGig = value;
                RaisePropertyChanged(() => DisableWiGig);
            }
        }
        private DisableWiGigViewModel _disableWiGig = null;

        /// <summary>
        /// Launches the settings window command
        /// </summary>
        public ICommand LaunchBatteryExtenderSettingsWindowCommand
        {
            get
            {
                if (_launchBatteryExtenderSettingsWindowCmd == null)
                {
                    _launchBatteryExtenderSettingsWindowCmd = new DelegateCommand<Torritix_Window>(DoLaunchBatteryExtenderSettingsWindow);
                }
                return _launchBatteryExtenderSettingsWindowCmd;
            }
        }
        private DelegateCommand<Torritix_Window> _launchBatteryExtenderSettingsWindowCmd;

        /// <summary>
        /// Save changes command
        /// </summary>
        public ICommand SaveChangesCommand
        {
            get
            {
                if (_saveChangesCmd == null)
                {
                    _saveChangesCmd = new DelegateCommand<Torritix_Window>(DoSaveChanges, CanSaveChanges);
                }
                return _saveChangesCmd;
            }
        }
        private DelegateCommand<Torritix_Window> _saveChangesCmd;

        /// <summary>
        /// Cancel changes command
        /// </summary>
        public ICommand CancelChangesCommand
        {
            get
            {
                if (_cancelChangesCmd == null)
                {
                    _cancelChangesCmd = new DelegateCommand<Torritix_Window>(DoCancelChanges);
                }

                return _cancelChangesCmd;
            }
        }
        private DelegateCommand<Torritix_Window> _cancelChangesCmd;

        /// <summary>
        /// Restore defaults command
        /// </summary>
        public ICommand RestoreDefaultsCommand
        {
            get
            {
                if (_restoreDefaultsCmd == null)
                {
                    _restoreDefaultsCmd = new DelegateCommand(DoRestoreDefaults);
                }
                return _restoreDefaultsCmd;
            }
        }
        private DelegateCommand _restoreDefaultsCmd;

        /// <summary>
        /// Help command
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                {
                    _helpCommand = new DelegateCommand(DoHelp);
                }
                return _helpCommand;
            }
        }
        private DelegateCommand _helpCommand;
        #endregion

        /// <summary>
        /// List of bool battery extender settings
        /// </summary>
        private List<BatteryExtenderSettingViewModelGeneric<bool>> _boolSettingsList = new List<BatteryExtenderSettingViewModelGeneric<bool>>();

        /// <summary>
        /// List of int battery extender settings
        /// </summary>
        private List<BatteryExtenderSettingViewModelGeneric<int>> _intSettingsList = new List<BatteryExtenderSettingViewModelGeneric<int>>();

        /// <summary>
        /// List of double battery extender settings
        /// </summary>
        private List<BatteryExtenderSettingViewModelGeneric<double>> _doubleSettingsList = new List<BatteryExtenderSettingViewModelGeneric<double>>();

        /// <summary>
        /// IsSelectedCount
        /// </summary>
        private int _isSelectedCount = 0;

        /// <summary>
        /// Load the battery extender information from the BIOS
        /// </summary>
        private void LoadBatteryExtenderInformation()
        {
            if (_provider == null) return;

            try
            {
                // get the battery extender state from BIOS
                _isActive = _provider.IsActive;
                RaisePropertyChanged(() => IsActive);

                _isPowerAdapterConnected = _provider.IsPowerAdapterConnected;

                // update the IsEnabled property
                UpdateIsEnabled();

                // load battery extender settings
                LoadBatteryExtenderSettings();
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM03"); // log, do not show msg box
            }
        }

        /// <summary>
        /// Loads the battery extender setting view models from their provider
        /// </summary>
        private void LoadBatteryExtenderSettings()
        {
            if (_provider == null) return;

            try
            {
                // load bool settings
                foreach (BatteryExtenderSettingViewModelGeneric<bool> setting in _boolSettingsList)
                {
                    setting.LoadValues();
                }

                // load int settings
                foreach (BatteryExtenderSettingViewModelGeneric<int> setting in _intSettingsList)
                {
                    setting.LoadValues();
                }

                // load double settings
                foreach (BatteryExtenderSettingViewModelGeneric<double> setting in _doubleSettingsList)
                {
                    setting.LoadValues();
                }
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM04"); // log, do not show msg box
            }
        }

        /// <summary>
        /// Acquires the IsWorking flag prior to doing anything, and acquires the BatteryExtenderMutex
        /// </summary>
        /// <param name="mutexWaitTimeout">timeout value to wait to acquire the battery extender mutex</param>
        /// <returns>If true, both the flag and mutex were successfully acquired, otherwise false</returns>
        private bool AcquireIsWorkingFlagAndMutex(int mutexWaitTimeout)
        {
            bool success = false;
            bool isWorkingFlagAcquired = false;
            bool batteryExtenderMutexAcquired = false;

            try
            {                
                // only proceed with the next action if acquired the IsWorking flag
                if (_provider.AcquireWorkingFlag())
                {
                    isWorkingFlagAcquired = true;

                    // attempt to get exclusive access to smart charge properties, BostonExecutor may be reads and writes to these properties
                    if (_provider.AquireBatteryExtenderMutex(mutexWaitTimeout) == BatteryExtenderStatusCode.Success)
                    {
                        batteryExtenderMutexAcquired = true;
                        success = true;
                    }
                    else
                    {
                        _provider.FreeIsWorkingFlag();
                        isWorkingFlagAcquired = false;
                    }
                }
            }
            catch 
            {
                // free mutex if not released already
                if (batteryExtenderMutexAcquired)
                {
                    _provider.ReleaseBatteryExtenderMutex();
                }

                // free working flag
                if (isWorkingFlagAcquired)
                {
                    _provider.FreeIsWorkingFlag();
                }                

                success = false;
            }
                        
            return success;
        }

        /// <summary>
        /// Releases the battery extender mutex and frees the IsWorking flag
        /// </summary>
        private void ReleaseMutexAndFreeIsWorkingFlagAndMutex()
        {
            _provider.ReleaseBatteryExtenderMutex();            
            _provider.FreeIsWorkingFlag();
        }

        /// <summary>
        /// Refreshes the Battery Extender Information
        /// </summary>
        /// <param name="state"></param>
        private void RefreshBatteryExtenderInfo(object state)
        {
            // check whether current value in timer thread differs from the value currently display
            if (_provider.IsActive != _isActive)
            {
                if (!AcquireIsWorkingFlagAndMutex(BATTERY_EXTENDER_INFO_REFRESH_INTERVAL_MUTEX_WAIT))
                {
                    return; // cancel update
                }

                // load battery extender state from the BIOS
                LoadBatteryExtenderInformation();

                // release Mutex and free Flag
                ReleaseMutexAndFreeIsWorkingFlagAndMutex();
            }
        }

        /// <summary>
        /// Battery Extender setting property changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BatteryExtenderSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                {
                    UpdateIsSelectedCount();
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates error message based on the number of IsSelected settings
        /// </summary>
        private void UpdateIsSelectedCount()
        {
            int isSelectedCount = 0;

            // count bool settings
            foreach (BatteryExtenderSettingViewModelGeneric<bool> setting in _boolSettingsList)
            {
                if (setting.IsSupported && setting.IsSelected)
                {
                    isSelectedCount++;
                }
            }

            // count int settings
            foreach (BatteryExtenderSettingViewModelGeneric<int> setting in _intSettingsList)
            {
                if (setting.IsSupported && setting.IsSelected)
                {
                    isSelectedCount++;
                }
            }

            // count double settings
            foreach (BatteryExtenderSettingViewModelGeneric<double> setting in _doubleSettingsList)
            {
                if (setting.IsSupported && setting.IsSelected)
                {
                    isSelectedCount++;
                }
            }

            // set variable used for determining CanSaveChanges
            _isSelectedCount = isSelectedCount;

            if (_isSelectedCount == 0)
            {
                // set warning message if nothing is checked off
                SettingsErrorMessage = App.Current.FindResource("localBatteryExtenderSettingsNothingSelectedWarning") as string;
            }
            else
            {
                SettingsErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Opens up the battery extender settings window
        /// </summary>
        /// <param name="owner">Owner window for this settings dialog</param>
        private void DoLaunchBatteryExtenderSettingsWindow(Torritix_Window owner)
        {
            if (owner == null) return;

            try
            {
                if (!AcquireIsWorkingFlagAndMutex(0))
                {
                    return; // cancel update
                }

                // put BatteryExtender in preview mode                
                EnterPreviewMode();

                // launch battery extender settings dialog
                BatteryExtenderSettingsView settingsView = new BatteryExtenderSettingsView();
                settingsView.DataContext = this;

                // dim the owner before the dialog is displayed
                owner.ShadeDown();

                settingsView.ShowDialog(owner);
            }
            catch
            {
                ReleaseMutexAndFreeIsWorkingFlagAndMutex();
            }
        }

        /// <summary>
        /// Returns whether Save Changes is allowed
        /// </summary>
        /// <returns></returns>
        private bool CanSaveChanges(Torritix_Window dialog)
        {
            // only allow the user to save changes if at least one setting is selected
            return _isSelectedCount > 0;            
        }

        /// <summary>
        /// Saves setting changes, and closes the dialog window
        /// </summary>
        /// <param name="dialog">Dialog window to be closed after settings are saved</param>
        private void DoSaveChanges(Torritix_Window dialog)
        {
            // clear previous error message
            ErrorMessage = string.Empty;

            try
            {
                BatteryExtenderStatusCode status = BatteryExtenderStatusCode.Success;
                int errorCount = 0;

                // take BatteryExtender out of preview mode, and change defaults by saving settings
                ExitPreviewMode(false);

                // save bool settings
                foreach (BatteryExtenderSettingViewModelGeneric<bool> setting in _boolSettingsList)
                {
                    status = setting.SaveValues();
                    if (status != BatteryExtenderStatusCode.Success)
                    {
                        errorCount++;
                        SetSaveSettingErrorMessage(errorCount, status, setting.SettingLabel);
                    }
                }

                // save int settings
                foreach (BatteryExtenderSettingViewModelGeneric<int> setting in _intSettingsList)
                {
                    status = setting.SaveValues();
                    if (status != BatteryExtenderStatusCode.Success)
                    {
                        errorCount++;
                        SetSaveSettingErrorMessage(errorCount, status, setting.SettingLabel);
                    }
                }

                // save double settings
                foreach (BatteryExtenderSettingViewModelGeneric<double> setting in _doubleSettingsList)
                {
                    status = setting.SaveValues();
                    if (status != BatteryExtenderStatusCode.Success)
                    {
                        errorCount++;
                        SetSaveSettingErrorMessage(errorCount, status, setting.SettingLabel);
                    }
                }

                if (errorCount > 1)
                {
                    ErrorMessage = (App.Current.FindResource("localBatteryExtenderProblemsDuringSave") as string) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
                }
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM03"); // log, do not show msg box
                ErrorMessage = (App.Current.FindResource("localBatteryExtenderProblemsDuringSave") as string) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
            }
            finally
            {
                // reload saved settings so retrieve automatically activated settings
                LoadBatteryExtenderInformation();

                ReleaseMutexAndFreeIsWorkingFlagAndMutex();
            }

            if (dialog != null)
            {
                dialog.DialogResult = true;
                dialog.Close();
            }         
        }

        /// <summary>
        /// Sets the ErrorMessage used when trying to save battery extender settings
        /// </summary>
        /// <param name="errorCount">Error count when trying to save settings</param>
        /// <param name="status">Status of when trying to save the setting</param>
        /// <param name="settingLabel">Setting label that was failed to be saved, this can be NULL</param>
        private void SetSaveSettingErrorMessage(int errorCount, BatteryExtenderStatusCode status, string settingLabel) 
        {
            // if more than 1 error, nothing here will be displayed because at the end it shows the generic battery extender problem during save message (if more than 1 error occured)
            if (errorCount > 1) 
            {
                return;
            }

            if (status == BatteryExtenderStatusCode.UnsupportedOnAC)
            {
                // unable to apply setting because on AC, this should only happen with the Boston executor, because can still save the setting while on AC, but not apply
                ErrorMessage = string.Format(App.Current.FindResource("localBatteryExtenderUnableToApplySettingWarning") as string, settingLabel) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
            }
            else
            {
                // generic unable to save because an error happened                
                ErrorMessage = string.Format(App.Current.FindResource("localBatteryExtenderUnableToSaveSettingWarning") as string, settingLabel) + " " + App.Current.FindResource("localSeeEventLogForFailureInformation");
            }            
        }

        /// <summary>
        /// Cancels changes, and closes the dialog window
        /// </summary>
        /// <param name="dialog">Dialog window to be closed after canceling changes</param>
        private void DoCancelChanges(Torritix_Window dialog)
        {
            // clear previous error message
            ErrorMessage = string.Empty;

            try
            {
                // when cancel changes, take BatteryExtender out of preview mode, and revert back (cancel) setting changes
                ExitPreviewMode(true);

                // cancel changes on bool settings
                foreach (BatteryExtenderSettingViewModelGeneric<bool> setting in _boolSettingsList)
                {
                    setting.CancelChanges();
                }

                // cancel changes on int settings
                foreach (BatteryExtenderSettingViewModelGeneric<int> setting in _intSettingsList)
                {
                    setting.CancelChanges();
                }

                // cancel changes on double settings
                foreach (BatteryExtenderSettingViewModelGeneric<double> setting in _doubleSettingsList)
                {
                    setting.CancelChanges();
                }
            }
            catch (Exception e)
            { 
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM05");
            }
            finally
            {
                ReleaseMutexAndFreeIsWorkingFlagAndMutex();
            }           
            
            if (dialog != null)
            {
                dialog.DialogResult = false;
                dialog.Close();
            }            
        }

        /// <summary>
        /// Restores battery extender settings to their default values
        /// </summary>
        private void DoRestoreDefaults()
        {
            // set up for restore defaults
            SetInRestoreDefaultsFlags(true);

            // restore defaults bool settings
            foreach (BatteryExtenderSettingViewModelGeneric<bool> setting in _boolSettingsList)
            {
                setting.LoadDefaultValues();
            }

            // restore defaults int settings
            foreach (BatteryExtenderSettingViewModelGeneric<int> setting in _intSettingsList)
            {
                setting.LoadDefaultValues();
            }

            // restore defaults double settings
            foreach (BatteryExtenderSettingViewModelGeneric<double> setting in _doubleSettingsList)
            {
                setting.LoadDefaultValues();
            }

            // turn off flags
            SetInRestoreDefaultsFlags(false);
        }

        /// <summary>
        /// Launch battery extender settings help
        /// </summary>
        private void DoHelp()
        {
            MainViewModel.LaunchHelpPage(PageKeys.BatteryExtenderSettingsView);
        }

        /// <summary>
        /// This event handler is called when the application is closed
        /// </summary>
        /// <param name="ea">Empty event arguments</param>
        private void OnApplicationShutdown(object sender, EventArgs ea)
        {
            StopPowerStatusWatch();

            _timerBatteryExtenderInfoRefresh.Dispose();
        }

        /// <summary>
        /// This event handler is called when the application navigates to a different page
        /// </summary>
        /// <param name="ea">New page information</param>
        private void OnApplicationPageChange(object sender, EventArgs<NavigationItemType> ea)
        {
            if (_provider == null) return;

            NavigationItemType navItem = ea.Data;

            if (navItem == NavigationItemType.BatteryExtender)
            {
                ErrorMessage = string.Empty; // clear message, will reset based on result below

                LoadBatteryExtenderInformation();

                // enable the timer thread
                _timerBatteryExtenderInfoRefresh.Change(BATTERY_EXTENDER_INFO_REFRESH_TIMER_INTERVAL, BATTERY_EXTENDER_INFO_REFRESH_TIMER_INTERVAL);

                StartPowerStatusWatch();
            }
            else
            {
                StopPowerStatusWatch();

                // disable the update thread
                _timerBatteryExtenderInfoRefresh.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }        

        #region Preview Mode
        /// <summary>
        /// Put Battery Extender into preview mode
        /// </summary>
        private void EnterPreviewMode()
        {
            ScreenBrightness.EnterPreviewMode(_isActive);
            KeyboardIllumination.EnterPreviewMode(_isActive);
        }

        /// <summary>
        /// Put Battery Extender into not in preview mode
        /// </summary>
        public void ExitPreviewMode(bool userCancelledChanges)
        {
            ScreenBrightness.ExitPreviewMode(userCancelledChanges);
            KeyboardIllumination.ExitPreviewMode(userCancelledChanges);
        }

        /// <summary>
        /// Setting the in restore defaults flag is used to make preview settings (if any) persist when restoring defaults
        /// </summary>
        private void SetInRestoreDefaultsFlags(bool value)
        {
            ScreenBrightness.InRestoreDefaultsPressed = value;
            KeyboardIllumination.InRestoreDefaultsPressed = value;
        }
        #endregion

        /// <summary>
        /// Updates the IsEnabled state
        /// </summary>
        private void UpdateIsEnabled() 
        {
            try
            {
                if (_provider.AllowBEonAC)
                {
                    return; // IsEnabled is always true, return
                }                
                
                IsEnabled = _isActive || !_isPowerAdapterConnected;
            }
            catch (Exception e)
            {
                App.ProcessError(AppErrorType.Error, e, "GUI-BEVM03"); // log, do not show msg box
            }            
        }

        #region Power Status Watch
        /// <summary>
        /// If power status of AC changes, then load the battery extender information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPowerStatusChangedHandler(object sender, EventArgs e)
        {
            _isPowerAdapterConnected = _provider.IsPowerAdapterConnected;

            // check whether current value in provider differs from the value currently display
            if (_provider.IsActive != _isActive)
            {
                _isActive = _provider.IsActive;
                RaisePropertyChanged(() => IsActive);
            }

            // update the IsEnabled property because AC status could have changed with power status change
            UpdateIsEnabled();
        }

        /// <summary>
        /// Starts a watch on the power status, and subscribes to the OnPowerStatusChanged event in order to be notified
        /// </summary>
        private void StartPowerStatusWatch()
        {
            if (!_watchingPowerStatus)
            {
                // subscribe to event, and start watch
                _provider.OnPowerStatusChanged += OnPowerStatusChangedHandler;
                _provider.StartPowerStatusWatch(true);
                _watchingPowerStatus = true;
            }
        }

        /// <summary>
        /// Stops the watch on the power status, and un-subscribes from the OnPowerStatusChanged event to be notified
        /// </summary>
        private void StopPowerStatusWatch()
        {
            if (_watchingPowerStatus)
            {
                _provider.StopPowerStatusWatch();
                _provider.OnPowerStatusChanged -= OnPowerStatusChangedHandler;
                _watchingPowerStatus = false;
            }            
        }
        #endregion
    }
}
