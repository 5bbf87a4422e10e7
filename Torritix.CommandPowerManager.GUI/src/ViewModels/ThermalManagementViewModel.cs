using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.CommandPowerManager.Objects;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Torritix.CommandPowerManager.GUI.Utility;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// This is the view model for all the settings relating to Thermal Management.
    /// </summary>
    public class ThermalManagementViewModel : ViewModel
    {
        #region Member Variables

        private ThermalManagementProvider _provider;

        #region Properties
        #region SystemPowerPlan
        private string _systemPowerPlan = string.Empty;
        /// <summary>
        /// The name of the power scheme the system is currently in
        /// </summary>
        public string SystemPowerPlan
        {
            get
            {
                return _systemPowerPlan;
            }
            set
            {
                _systemPowerPlan = value;
                RaisePropertyChanged(() => this.SystemPowerPlan);
            }
        }
        #endregion
 
        #region ErrorMessage
        /// <summary>
        /// The error message to display to the user
        /// </summary>
        private string _errorMessage = string.Empty;

        /// <summary>
        /// Notifies any listeners when this value changes.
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
                RaisePropertyChanged(() => this.ErrorMessage);
            }
        }

        #endregion

        #region IsEnabled
        private bool _isEnabled = true;

        /// <summary>
        /// Checks to see if Thermal Management is editable.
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
                RaisePropertyChanged(() => this.IsEnabled);
            }
        }
        #endregion

        #region IsSimulationMode
        private bool _isSimulationMode = false;

        /// <summary>
        /// Returns true if the application thinks it is in simulation mode.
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
                RaisePropertyChanged(() => this.IsSimulationMode);
            }
        }
        #endregion

        #region WatchingPowerSettingChange

		/// <summary>
		/// True if the thermal management page is watching for a power setting change
		/// </summary>
        private bool _watchingPowerSettingChange = false;
        #endregion

        #region ThermalMode

		/// <summary>
		/// The current selected mode for thermal management.
		/// </summary>
		private ThermalModes _thermalMode = ThermalModes.Unknown;
		public ThermalModes ThermalMode
		{
			get
			{
				return _thermalMode;
			}
			set
			{
				_thermalMode = value;
				RaisePropertyChanged(() => this.ThermalMode);
				if (!_isSyncing)
				{
					// Do not send the change because we know its already there
					UpdateMode();
				}
			}
		}
		#endregion

        #region SupportedThermalModes
		/// <summary>
		/// The available options for modes.
		/// </summary>
		private ThermalModes _supportedThermalModes;
        public ThermalModes SupportedThermalModes
		{
			get
			{
				return _supportedThermalModes;
			}
			set
			{
				_supportedThermalModes = value;
				RaisePropertyChanged(() => this.SupportedThermalModes);
			}
		} 
        #endregion

        #region IsThermalModePolicyEnforced

		/// <summary>
		/// Determine if a thermal mode is enforced by policy
		/// </summary>
		private bool _isThermalModePolicyEnforced;
        public bool IsThermalModePolicyEnforced
		{
			get
			{
				return _isThermalModePolicyEnforced;
			}
			private set
			{
				_isThermalModePolicyEnforced = value;
				RaisePropertyChanged(() => this.IsThermalModePolicyEnforced);
			}
		} 

        #endregion

        #region IsActiveAcousticsControlOn

		/// <summary>
		/// Is the active acoustics control turned on or not
		/// </summary>
		private bool _isActiveAcousticsControlOn;
        public bool IsActiveAcousticsControlOn
		{
			get
			{
				return _isActiveAcousticsControlOn;
			}
			set
			{
				_isActiveAcousticsControlOn = value;
				RaisePropertyChanged(() => this.IsActiveAcousticsControlOn);
				if (!_isSyncing)
				{
					// Do not enforce the mode, because we know its already there.
					UpdateActiveAcousticsControl();
				}
			}
		} 
        #endregion

        #region IsActiveAcousticsControlSupported

		/// <summary>
		/// if Active acoustics control mode is supported by the system
		/// </summary>
		private bool _isActiveAcousticsControlSupported;
        public bool IsActiveAcousticsControlSupported
		{
			get
			{
				return _isActiveAcousticsControlSupported;
			}
			private set
			{
				_isActiveAcousticsControlSupported = value;
				RaisePropertyChanged(() => this.IsActiveAcousticsControlSupported);
			}
		} 
        #endregion

        #region IsActiveAcousticControlPolicyEnforced

		/// <summary>
		/// Check if the active acoustics control should be enabled or disabled due to
		/// active acoustics control is limited by policy
		/// </summary>
		private bool _isActiveAcousticControlPolicyEnforced;
        public bool IsActiveAcousticControlPolicyEnforced
		{
			get
			{
				return _isActiveAcousticControlPolicyEnforced;
			}
			private set
			{
				_isActiveAcousticControlPolicyEnforced = value;
				RaisePropertyChanged(() => this.IsActiveAcousticControlPolicyEnforced);

			}
		} 
        #endregion

        // Indicates if we are changing the comobox, because the thermal management method
        // cannot actually achieve this
        private bool _isSyncing = false;

        #endregion

        
         #endregion

        #region ICommands

        private DelegateCommand _launchControlPanelCmd;

        #region Main functions

        /// <summary>
        /// Command that will show the control panel applet
        /// </summary>
        public ICommand LaunchControlPanelCommand
        {
            get
            {
                if (_launchControlPanelCmd == null)
                {
                    _launchControlPanelCmd = new DelegateCommand(this.DoLaunchControlPanel);
                }
                return _launchControlPanelCmd;
            }
        }

        /// <summary>
        /// Launch to the control panel
        /// </summary>
        private void DoLaunchControlPanel()
        {
            if (_provider != null)
            {
                try
                {
                    _provider.LaunchControlPanelPowerOptions();
                }
                catch (Exception ex)
                {
                    GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-TMVM6", true);
                }
            }
        }
        #endregion

     

        #endregion
 
        #region Methods

        /// <summary>
        /// Constructor for our view model
        /// </summary>
        public ThermalManagementViewModel()
            : base()
        {
            // Load information and graph
            try
            {
                _provider = MainProvider.GetThermalManagementProvider();
                IsSimulationMode = MainProvider.SimulationMode;
            }
            catch (Exception ex)
            {
                GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-TMVM1", false);
            }

            GUI.App.OnShutdown += new EventHandler<EventArgs>(OnApplicationShutdown);
            GUI.App.OnPageNavigation += new EventHandler<EventArgs<NavigationItemType>>(OnApplicationPageChange);
        }

        /// <summary>
        /// Initialize the fan control window
        /// </summary>
        public void Initialize()
        {

            LoadThermalManagementInformation();            
        }

        /// <summary>
        /// When the user selects another thermal mode
        /// </summary>
        private void UpdateMode()
        {
            if (_provider != null)
            {
                try
                {
                    // save off the UI thermal mode
                    ThermalModes selectedThermalMode = ThermalMode;
                    _provider.SetThermalMode(ThermalMode, null);

                    // Check the actual value
                    ThermalModes newModeValue = _provider.CurrentThermalMode;
                    if (newModeValue != selectedThermalMode)
                    {
                        // We didn't change mode (perhaps we lost any advantaage granted by the commandpwrmgr app),
                        // reset the value without affecting the provider.
                        ErrorMessage = (string)Application.Current.FindResource("localUnableApplyTMSettingWarning");
                        _isSyncing = true;
                        ThermalMode = newModeValue;
                        _isSyncing = false;
                    }
                    else
                    {
                        ErrorMessage = string.Empty;
                    }                    
                }
                catch (Exception ex)
                {
                    GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-TMVM4", true);
                }
            }
        }

        /// <summary>
        /// When the user changes the state to turn on or off active thermal acoustics
        /// </summary>
        private void UpdateActiveAcousticsControl()
        {
            if (_provider != null)
            {
                try
                {
                    _provider.AACMode = IsActiveAcousticsControlOn ?
                        AACModeOptions.Automatic : AACModeOptions.Manual;
                }
                catch (Exception ex)
                {
                    GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-TMVM7", true);
                }
            }
        }

        /// <summary>
        /// Load the thermal management modes and the current one via WMI
        /// </summary>
        private void LoadThermalManagementInformation()
        {
            if (_provider != null)
            {
                // Loading so don't actually change the values
                _isSyncing = true;

                try
                {
                    // Load the supported levels from WMI
                    try
                    {
                        AACModeOptions aacSetting = _provider.AACMode;
                        IsActiveAcousticsControlSupported = aacSetting != AACModeOptions.NotAvailable;
                        if (IsActiveAcousticsControlSupported)
                        {
                            IsActiveAcousticsControlOn = aacSetting == AACModeOptions.Automatic;
                            IsActiveAcousticControlPolicyEnforced = _provider.IsAACReadOnly;
                        }

                        // Concatenate all the available options.
                        ThermalModes flags = 0;
                        List<ThermalModes> modeOptions = _provider.AvailableThermalModes();
                        foreach (ThermalModes mode in modeOptions)
                        {
                            flags = flags | mode;
                        }

                        SupportedThermalModes = flags;

                        // Check the current mode
                        ThermalMode = _provider.CurrentThermalMode;
                       
                        if (ThermalMode == ThermalModes.Unknown)
                        {
                            ErrorMessage = GUI.App.LoadResource<string>("localUnableLoadTMInfoWarning");
                        }
                        else
                        {
                            ErrorMessage = string.Empty;
                        }

                        IsThermalModePolicyEnforced = _provider.IsThermalModeReadOnly;

                        bool isFailureMode = _provider.FailureMode;
                        IsEnabled = !isFailureMode;
                        if (isFailureMode)
                        {
                            ThermalMode = ThermalModes.Unknown;
                            ErrorMessage = GUI.App.LoadResource<string>("localFanFailureError");
                        }

                        // this always queries our provider for the system state and is
                        // not affected by eventing.
                        SystemPowerPlan = _provider.GetSystemPowerPlan();
                    }
                    catch (Exception ex)
                    {
                        GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-TMVM5", false);
                    }
                }
                finally
                {
                    // Allow changes to occur
                    _isSyncing = false;
                }
            }
        }

        /// <summary>
        /// Happens when the power scheme changes; reload the scheme
        /// </summary>
        void Provider_PowerSettingChanged()
        {
            SystemPowerPlan = _provider.UpdateActivePowerScheme();
        }
        #endregion

        #region Eventing and App State Handling

        /// <summary>
        /// Happens when the app shutsdown; turns off power setting change events
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="ea">not used</param>
        private void OnApplicationShutdown(object sender, EventArgs ea)
        {
            StopPowerSettingChangeWatch();
        }

        /// <summary>
        /// Happens when the application changes pages; turns power setting events off and on depending
        /// on if we are or aren't on to the page.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="ea">not used</param>
        private void OnApplicationPageChange(object sender, EventArgs<NavigationItemType> ea)
        {
            NavigationItemType newPage = ea.Data;
            switch (newPage)
            {
                case NavigationItemType.ThermalManagement:
                {
                    // reload the TM info
                    LoadThermalManagementInformation();
                    StartPowerSettingChangeWatch();
                    break;
                }

                default:
                {
                    // not on this page, stop watching
                    StopPowerSettingChangeWatch();
                    break;
                }
            }
        }

        /// <summary>
        /// Stops the watcher for power scheme changes
        /// </summary>
        private void StopPowerSettingChangeWatch()
        {
            if (_watchingPowerSettingChange)
            {
                if (_provider != null)
                {
                    _provider.PowerSettingChanged -= Provider_PowerSettingChanged;
                }

                _watchingPowerSettingChange = false;
            }
        }

        /// <summary>
        /// Starts the watcher for power scheme changes
        /// </summary>
        private void StartPowerSettingChangeWatch()
        {
            if (!_watchingPowerSettingChange && _provider != null)
            {
                _provider.PowerSettingChanged += Provider_PowerSettingChanged;
                _provider.LoadPowerSettingChangeEvents();
                _watchingPowerSettingChange = true;
            }
        }
        #endregion
    }
}
