using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.CommandPowerManager.GUI.Views;
using Torritix.CommandPowerManager.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using Torritix.CommandPowerManager.GUI.Utility;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// The View Model for the Peak Shift View.
    /// </summary>
    public class PeakShiftViewModel : ViewModel
    {
        #region Member Variables

        private PeakShiftProvider _provider;
        private DelegateCommand<Torritix_Window> _timeSettingsCommand;
        private DelegateCommand<Torritix_Window> _backCommand;
        private DelegateCommand<IList> _saveCommand;
        private DelegateCommand<Torritix_Window> _cancelCommand;
        private bool _loading;
        private Torritix_Window _timeSettingsWindow;
        private bool _isActive;
        private bool _isSimulationMode;
        private bool _isSaveRequired;
        private bool _isMultiSaveSelected;
        private bool _isMultiSaveEnabled;
        private PeakShiftSettingViewModel _selectedDay;
        private PeakShiftSettingViewModel _monday, _tuesday, _wednesday, _thursday, _friday, _saturday, _sunday;

        /// <summary>
        /// The error message to display to the user
        /// </summary>
        private string _errorMessage = string.Empty;

        #region IsEnabled

        private bool _isEnabled = true;

        /// <summary>
        /// Checks to see if the Peak Shift feature is editable.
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

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// Initializes this view model
        /// </summary>
        public PeakShiftViewModel()
            : base()
        {
            // Load provider and the peak shift features from the WMI web service.
            try
            {
                _provider = MainProvider.GetPeakShiftProvider();
                IsSimulationMode = MainProvider.SimulationMode;
            }
            catch (Exception ex)
            {
                GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM1", false);
            }

            // Watch for property changes
            this.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
            GUI.App.OnPageNavigation += new EventHandler<EventArgs<NavigationItemType>>(OnApplicationPageChange);
         }

        /// <summary>
        /// Initializes the feature- loading any data required
        /// </summary>
        public void Initialize()
        {
            LoadPeakShiftInformation();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the error message to be presented to the user
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        /// <summary>
        /// Checks to see if the Peak shift is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        /// <summary>
        /// Determines if this viewing application is hard coded to run in simulation mode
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

        /// <summary>
        /// Checks to see if the save button needs to be enabled.
        /// </summary>
        public bool IsSaveRequired
        {
            get
            {
                return _isSaveRequired;
            }
            set
            {
                _isSaveRequired = value;
                RaisePropertyChanged(() => IsSaveRequired);
            }
        }

        /// <summary>
        /// Checks to see if the multi save check box has been selected.
        /// </summary>
        public bool IsMultiSaveSelected
        {
            get
            {
                return _isMultiSaveSelected;
            }
            set
            {
                _isMultiSaveSelected = value;
                RaisePropertyChanged(() => IsMultiSaveSelected);
            }
        }

        /// <summary>
        /// Checks to see if the multi save check box is enabled.
        /// </summary>
        public bool IsMultiSaveEnabled
        {
            get
            {
                return _isMultiSaveEnabled;
            }
            set
            {
                _isMultiSaveEnabled = value;
                RaisePropertyChanged(() => IsMultiSaveEnabled);
            }
        }

        #region IsLevelToRestorePowerEnabled

        private bool _isLevelToRestorePowerEnabled = true;

        /// <summary>
        /// Checks to see if the Restore Power Level box is editable.
        /// </summary>
        public bool IsLevelToRestorePowerEnabled
        {
            get
            {
                return _isLevelToRestorePowerEnabled;
            }
            private set
            {
                _isLevelToRestorePowerEnabled = value;
                RaisePropertyChanged(() => IsLevelToRestorePowerEnabled);
            }
        }

        #endregion

        #region LevelToRestorePowerValue

        private double _levelToRestorePower = 50.0;

        /// <summary>
        /// User selected level when peak shift is to restore full brightness.
        /// </summary>
        public double LevelToRestorePowerValue
        {
            get
            {
                return _levelToRestorePower;
            }
            set
            {
                if (value > LevelToRestorePowerMax)
                {
                    _levelToRestorePower = LevelToRestorePowerMax;
                    LevelToRestorePowerErrorMessage = string.Format((string)Application.Current.FindResource("localValueTooHighFormat"), LevelToRestorePowerMax);
                }
                else if (value < _levelToRestorePowerMin)
                {
                    _levelToRestorePower = _levelToRestorePowerMin;
                    LevelToRestorePowerErrorMessage = string.Format((string)Application.Current.FindResource("localValueTooLowFormat"), _levelToRestorePowerMin);
                }
                else
                {
                    _levelToRestorePower = value;
                    LevelToRestorePowerErrorMessage = string.Empty;
                }
                RaisePropertyChanged(() => LevelToRestorePowerValue);
            }
        }

        #endregion

        #region LevelToRestorePowerMax

        private double _levelToRestorePowerMax = 100.0;

        /// <summary>
        /// The maximum allowable user selected level to restore power thresholds.
        /// </summary>
        public double LevelToRestorePowerMax
        {
            get
            {
                return _levelToRestorePowerMax;
            }
            private set
            {
                _levelToRestorePowerMax = value;
                RaisePropertyChanged(() => LevelToRestorePowerMax);
            }
        }

        #endregion

        #region LevelToRestorePowerMin

        private double _levelToRestorePowerMin = 1.0;

        /// <summary>
        /// The minimum allowable user selected restore power thresholds.
        /// </summary>
        public double LevelToRestorePowerMin
        {
            get
            {
                return _levelToRestorePowerMin;
            }
            private set
            {
                _levelToRestorePowerMin = value;
                RaisePropertyChanged(() => LevelToRestorePowerMin);
            }
        }

        #endregion

        #region LevelToRestorePowerErrorMessage

        private string _levelToRestorePowerErrMsg = string.Empty;

        /// <summary>
        /// Error message when the restore power level is invalid.
        /// </summary>
        public string LevelToRestorePowerErrorMessage
        {
            get
            {
                return _levelToRestorePowerErrMsg;
            }
            private set
            {
                _levelToRestorePowerErrMsg = value;
                RaisePropertyChanged(() => LevelToRestorePowerErrorMessage);
            }
        }

        #endregion

        /// <summary>
        /// The selected option in the Day setting list
        /// </summary>
        public PeakShiftSettingViewModel SelectedDay
        {
            get
            {
                return _selectedDay;
            }
            set
            {
                _selectedDay = value;
                RaisePropertyChanged(() => SelectedDay);
            }
        }

        /// <summary>
        /// Default list of times based on the allowable schedules in WMI.
        /// In this case this is based on the 15-minute granularity. This should be updated if 
        /// other granilarity options are provided in WMI.
        /// </summary>
        public ObservableCollection<string> TimeOptions
        {
            get
            {
                var newTimeList = new ObservableCollection<string> { };

                for (int i = 0; i < 24; i++)
                {
                    newTimeList.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 0, 0, DateTimeKind.Local).ToShortTimeString());
                    newTimeList.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 15, 0, DateTimeKind.Local).ToShortTimeString());
                    newTimeList.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 30, 0, DateTimeKind.Local).ToShortTimeString());
                    newTimeList.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 45, 0, DateTimeKind.Local).ToShortTimeString());
                }

                return newTimeList;
            }
        }

        private ObservableCollection<PeakShiftSettingViewModel> _dayOptions = new ObservableCollection<PeakShiftSettingViewModel>();

        /// <summary>
        /// The configuration values for each day of the week,
        /// </summary>
        public ObservableCollection<PeakShiftSettingViewModel> DayOptions
        {
            get
            {
                return _dayOptions;
            }
            private set
            {
                _dayOptions = value;
                RaisePropertyChanged(() => DayOptions);
            }
        }

        /// <summary>
        /// Peak Shift settings for Monday
        /// </summary>
        public PeakShiftSettingViewModel Monday
        {
            get { return _monday; }
            set 
            {
                _monday = value;
                RaisePropertyChanged(() => Monday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Tuesday
        /// </summary>
        public PeakShiftSettingViewModel Tuesday
        {
            get { return _tuesday; }
            set
            {
                _tuesday = value;
                RaisePropertyChanged(() => Tuesday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Wednesday
        /// </summary>
        public PeakShiftSettingViewModel Wednesday
        {
            get { return _wednesday; }
            set
            {
                _wednesday = value;
                RaisePropertyChanged(() => Wednesday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Thrusday
        /// </summary>
        public PeakShiftSettingViewModel Thursday
        {
            get { return _thursday; }
            set
            {
                _thursday = value;
                RaisePropertyChanged(() => Thursday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Friday
        /// </summary>
        public PeakShiftSettingViewModel Friday
        {
            get { return _friday; }
            set
            {
                _friday = value;
                RaisePropertyChanged(() => Friday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Saturday
        /// </summary>
        public PeakShiftSettingViewModel Saturday
        {
            get { return _saturday; }
            set
            {
                _saturday = value;
                RaisePropertyChanged(() => Saturday);
            }
        }

        /// <summary>
        /// Peak Shift settings for Sunday
        /// </summary>
        public PeakShiftSettingViewModel Sunday
        {
            get { return _sunday; }
            set
            {
                _sunday = value;
                RaisePropertyChanged(() => Sunday);
            }
        }

        /// <summary>
        /// Command for time settings
        /// </summary>
        public ICommand TimeSettingsCommand
        {
            get
            {
                if (_timeSettingsCommand == null)
                {
                    _timeSettingsCommand = new DelegateCommand<Torritix_Window>(this.NavigateToTimeSettings, this.CanNavigateToTimeSettings);
                }
                return _timeSettingsCommand;
            }
        }

        /// <summary>
        /// Command for returning back to the main feature page
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new DelegateCommand<Torritix_Window>(NavigateBackToMain);
                }

                return _backCommand;
            }
        }

        /// <summary>
        /// Command for saving settings
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand<IList>(this.SaveSettings, this.CanSaveSettings);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Command for cancelling actions
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand<Torritix_Window>(NavigateBackToMain, CanCancelSettings);
                }

                return _cancelCommand;
            }
        }

        #endregion

        #region Time Settings Window

        /// <summary>
        /// Launch the time settings window
        /// </summary>
        /// <param name="owner">The parent window</param>
        private void NavigateToTimeSettings(Torritix_Window owner)
        {
            _timeSettingsWindow = new PeakShiftTimeSettingsView();
            _timeSettingsWindow.ShowDialog();
        }

        /// <summary>
        /// Determines whether or not the page can be switched to the time settings page.
        /// </summary>
        /// <param name="owner">The parent window.</param>
        /// <returns>true if this can be navigated to, false otherwise.</returns>
        private bool CanNavigateToTimeSettings(Torritix_Window owner)
        {
            return DayOptions.Count > 0;
        }

        /// <summary>
        /// Switch back to the main window
        /// </summary>
        /// <param name="owner">The parent window</param>
        private void NavigateBackToMain(Torritix_Window owner)
        {
            if (owner == null)
            {
                return;
            }

            // Reset values for the current window
            LoadPeakShiftInformation();

            // Close the window
            owner.Close();
        }

        #endregion

        #region Peak Shift Settings

        /// <summary>
        /// Save the current settings
        /// </summary>
        /// <param name="selection">The current selected item when in multi-select save mode</param>
        private void SaveSettings(IList selectionList)
        {
            List<PeakShiftSetting> newSettings = new List<PeakShiftSetting>();
            
            // if we are in multi-save mode there should only ever be more than one item in the list or the only item is
            // from the currently selected day.
            if (selectionList.Count > 1)
            {
                PeakShiftSettingViewModel mainSettings = (PeakShiftSettingViewModel)selectionList[0];
                foreach (PeakShiftSettingViewModel day in selectionList)
                {
                    day.SettingDataObject.IsPowerNoChargeEnabled = mainSettings.IsPowerNoChargeEnabled;
                    day.SettingDataObject.OnBatteryTime = mainSettings.OnBatteryTime;
                    day.SettingDataObject.OnPowerWithChargeTime = mainSettings.OnPowerChargeTime;
                    day.SettingDataObject.OnPowerNoChargeTime = mainSettings.OnPowerNoChargeTime;
                    newSettings.Add(day.SettingDataObject);
                }
            }
            else
            {
                foreach (PeakShiftSettingViewModel day in DayOptions)
                {
                    newSettings.Add(day.SettingDataObject);
                }
            }

            if (_provider != null)
            {
                try
                {
                    _provider.ChangeSettings(newSettings);

                    // We have to reload all of the settings *after* the setting is saved. In the case of selecting a schedule there are conditions
                    // where the Wmi objects are not updated at the same time and could get mixed up when being presented to the user (due to the 
                    // Wmi query tool that is used returning false results).
                    LoadPeakShiftInformation();

                    if (_timeSettingsWindow != null)
                    {
                        _timeSettingsWindow.Close();
                        _timeSettingsWindow = null;
                    }                    
                }
                catch (Exception ex)
                {
                    GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM4", true);
                }
            }
        }

        /// <summary>
        /// Can the user save the time settings. 
        /// </summary>
        /// <param name="selection">The day selection.</param>
        /// <returns>This always returns true as the settings apply to multiple days and there is no guarantee that the current day has
        /// changes associated with it.</returns>
        private bool CanSaveSettings(IList selection)
        {
			// You can always save the time settings.  If you have made a change to it, then it is saved.  
			// If you have not made a change to it, it just ignores that change.
            return true;
        }

        /// <summary>
        /// Determines if the cancel button can be presented to the user.
        /// </summary>
        /// <param name="parent">The current dialog.</param>
        /// <returns>This always returns true as there is no information being stored prior to the pressing of the cancel button.</returns>
        private bool CanCancelSettings(Torritix_Window parent)
        {
            // You can always cancel the time settings.  Because we don't save 
			// when you hit apply or modify the dataset at all.
            return true;
        }

        #endregion

        #region Main Helper Methods

        /// <summary>
        /// Loads the peak shift information from WMI.
        /// </summary>
        private void LoadPeakShiftInformation()
        {
            _loading = true;

            if (_provider != null)
            {
                try
                {
                    DayOptions.Clear();
					// Get and store our peak shift settings for each day
                    Monday = new PeakShiftSettingViewModel(_provider.Monday);
                    Monday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Tuesday = new PeakShiftSettingViewModel(_provider.Tuesday);
                    Tuesday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Wednesday = new PeakShiftSettingViewModel(_provider.Wednesday);
                    Wednesday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Thursday = new PeakShiftSettingViewModel(_provider.Thursday);
                    Thursday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Friday = new PeakShiftSettingViewModel(_provider.Friday);
                    Friday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Saturday = new PeakShiftSettingViewModel(_provider.Saturday);
                    Saturday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);
                    Sunday = new PeakShiftSettingViewModel(_provider.Sunday);
                    Sunday.PropertyChanged += new PropertyChangedEventHandler(Setting_PropertyChanged);

                    IsActive = _provider.IsActive;
                    IsEnabled = !_provider.IsReadOnly;

                    LevelToRestorePowerMax = _provider.RestorePowerThresholdLimitMax;
                    LevelToRestorePowerMin = _provider.RestorePowerThresholdLimitMin;
                    LevelToRestorePowerValue = _provider.RestorePowerThreshold;
                    IsLevelToRestorePowerEnabled = !_provider.IsRestorePowerThresholdReadOnly;

                    IsMultiSaveSelected = false;
                    IsSaveRequired = false;

                    ErrorMessage = string.Empty;
                    LevelToRestorePowerErrorMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM5", false);
                }
            }

            // From now on, events are allowed to happen
            _loading = false;

            // The days stay unset until a load has read every one of them
            if (Sunday != null)
            {
                RefreshDayOptions();
            }
        }

        /// <summary>
        /// Repopulates the list of days when a configuration change has occured.
        /// </summary>
        private void RefreshDayOptions()
        {
            // The user can deactivate selected days (to prevent the use of peak shift behavior). This
            // method recalculates what days are active and what are not.
            DayOptions.Clear();

            if (Monday.IsEnabled)
            {
                DayOptions.Add(Monday);
            }

            if (Tuesday.IsEnabled)
            {
                DayOptions.Add(Tuesday);
            }

            if (Wednesday.IsEnabled)
            {
                DayOptions.Add(Wednesday);
            }

            if (Thursday.IsEnabled)
            {
                DayOptions.Add(Thursday);
            }

            if (Friday.IsEnabled)
            {
                DayOptions.Add(Friday);
            }

            if (Saturday.IsEnabled)
            {
                DayOptions.Add(Saturday);
            }

            if (Sunday.IsEnabled)
            {
                DayOptions.Add(Sunday);
            }

            if (DayOptions.Count > 0)
            {
                SelectedDay = DayOptions[0];
            }

            IsMultiSaveEnabled = DayOptions.Count > 1;
        }

        #endregion

        #region Eventing

        /// <summary>
        /// Happens whenever a property changes in the context of the window
        /// </summary>
        /// <param name="sender">the object this event applies to</param>
        /// <param name="e">the property arguments</param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_loading == false && _provider != null)
            {
                switch (e.PropertyName)
                {
                    case "IsActive":
                        // Flip active state and turn off the panel if it is on
                        try
                        {
                            _provider.IsActive = IsActive;
                        }
                        catch (Exception ex)
                        {
                            GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM6", true);
                        }
                        break;

                    case "LevelToRestorePowerValue":
                        try
                        {
                            _provider.RestorePowerThreshold = (int)LevelToRestorePowerValue;
                        }
                        catch (Exception ex)
                        {
                            GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM7", true);
                        }
                        break;

                    default:
                        // We don't have to handle anything specific.
                        break;
                }
            }
        }

        /// <summary>
        /// Happens whenever any peak shift settings change since the last persistence to disk.
        /// </summary>
        /// <param name="sender">the object this event applies to</param>
        /// <param name="e">the property arguments</param>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PeakShiftSettingViewModel setting = sender as PeakShiftSettingViewModel;

            if (setting != null && _provider != null)
            {
                switch (e.PropertyName)
                {
                    // first listen for specific settings that can't be done in a single set event
                    case "IsEnabled":
                        // We want to change the enabled state right now.
                        try
                        {
                            // Adding dayandtime setting enables it
                            _provider.ChangeSettings(new List<PeakShiftSetting>() { setting.SettingDataObject });

                            // We have to reload all of the settings *after* the setting is saved. In the case of selecting a schedule there are conditions
                            // where the Wmi objects are not updated at the same time and could get mixed up when being presented to the user (due to the 
                            // Wmi query tool that is used returning false results).
                            LoadPeakShiftInformation();
                            RefreshDayOptions();
                        }
                        catch (Exception ex)
                        {
                            GUI.App.ProcessError(AppErrorType.Error, ex, "GUI-PSVM8", true);
                        }
                        break;

                    case "ErrorMessage":
                        // Push these through
                        ErrorMessage = setting.ErrorMessage;
                        break;

                    default:
                        // All of the underlying setting sare the same- this trigger a general change.
                        IsSaveRequired = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs whenever the application triggers a navigation event
        /// </summary>
        /// <param name="sender">the object this event applies to</param>
        /// <param name="ea">Contains the page that was just switched to.</param>
        private void OnApplicationPageChange(object sender, EventArgs<NavigationItemType> ea)
        {
            NavigationItemType newPage = ea.Data;
            switch (newPage)
            {
                case NavigationItemType.PeakShift:
                    // We have to force a refresh to get around failures of "events"
                    LoadPeakShiftInformation();
                    break;

                default:
                    // not in peak shift mode, we don't do anything
                    break;
            }
        }
        #endregion

        #region Help

        private DelegateCommand _helpCmd;
        /// <summary>
        /// The help screen launch command
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCmd == null)
                {
                    _helpCmd = new DelegateCommand(this.DoHelp);
                }
                return _helpCmd;
            }
        }

        /// <summary>
        /// Launch the help screen
        /// </summary>
        private void DoHelp()
        {
            MainViewModel.LaunchHelpPage(PageKeys.PeakShiftTimeSettingsView);
        }

        #endregion

    }
}
