/*
 * Presents a weekly charge schedule with one setting wrapper per weekday, read from a provider and
 * written back to it. Initialize, or navigating to this page, builds fresh wrappers from the
 * provider. The enabled days are then gathered into the list that the time settings dialog edits.
 * Toggling a day's enabled flag or the overall active flag is written to the provider at once.
 * Time edits only mark a save as required until the save command writes them. Back and cancel
 * reload from the provider, which drops unsaved edits, and then close the owner window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.CommandPowerManager.GUI.Views;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// View model for the advanced charge feature.
    /// </summary>
    public class AdvancedChargeViewModel : ViewModel
    {
        /// <summary>
        /// Source and destination of every setting; stays null if fetching it in the constructor
        /// failed, and every load, save and toggle path then does nothing.
        /// </summary>
        AdvancedChargeProvider _provider;
        DelegateCommand<Torritix_Window> _timeSettingsCommand;
        DelegateCommand<Torritix_Window> _backCommand;
        DelegateCommand<IList> _saveCommand;
        DelegateCommand<Torritix_Window> _cancelCommand;
        /// <summary>
        /// True while LoadAdvancedChargeInformation is copying provider state into properties, so
        /// that ViewModel_PropertyChanged does not treat those assignments as user changes and
        /// write them back.
        /// </summary>
        bool _loading = false;
        /// <summary>
        /// Kept so SaveSettings can close the dialog it opened after a successful save; cleared
        /// again once closed.
        /// </summary>
        Torritix_Window _timeSettingsWindow;

        bool _isActive;

        bool _isSaveRequired;
        bool _isMultiSaveSelected;
        bool _isMultiSaveEnabled;
        bool _isSimulationMode;

        AdvancedChargeSettingViewModel _selectedDay;

        AdvancedChargeSettingViewModel _monday;
        AdvancedChargeSettingViewModel _tuesday;
        AdvancedChargeSettingViewModel _wednesday;
        AdvancedChargeSettingViewModel _thursday;
        AdvancedChargeSettingViewModel _friday;
        AdvancedChargeSettingViewModel _saturday;
        AdvancedChargeSettingViewModel _sunday;

        string _errorMessage = string.Empty;
        private DelegateCommand _helpCmd;

        bool _isEnabled = true;
        /// <summary>
        /// Reflects the opposite of the provider's read-only flag on each successful load; only
        /// this class can change it.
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

        /// <summary>
        /// Holds only the enabled days, always in Monday-to-Sunday order, and is cleared and
        /// refilled in place by RefreshDayOptions rather than replaced.
        /// </summary>
        ObservableCollection<AdvancedChargeSettingViewModel> _dayOptions = new ObservableCollection<AdvancedChargeSettingViewModel>();

        public AdvancedChargeViewModel()
        {
            // A failure here is reported and leaves _provider null, but the event subscriptions
            // below still happen, so the page opens without data.
            try
            {
                _provider = MainProvider.GetAdvancedChargeProvider();

                IsSimulationMode = MainProvider.SimulationMode;
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-ACVM1");
            }

            // Subscribing to its own PropertyChanged is how a user toggle of IsActive reaches the
            // provider.
            PropertyChanged += ViewModel_PropertyChanged;
            App.OnPageNavigation += OnApplicationPageChange;
        }

        public void Initialize()
        {
            // The constructor does not load any data, so this must be called before the day
            // properties are non-null.
            LoadAdvancedChargeInformation();
        }

        /// <summary>
        /// Gets or sets any error message that may have been generated while writing the changes.
        /// Used to display any validations notifications to the user.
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

        /// <summary>
        /// Gets or sets if the advanced charge settings are active.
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
        /// Gets or sets if there are changed settings that need to be saved.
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
        /// Gets or sets if all of the days are selected for multi-day changes.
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
        /// Gets or sets if all multiple days are enabled for changes.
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

        /// <summary>
        /// Gets or sets if the app is running in simulation mode.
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
        /// Gets or sets the selected day.
        /// </summary>
        public AdvancedChargeSettingViewModel SelectedDay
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
        /// Gets the available time options.
        /// </summary>
        public ObservableCollection<string> TimeOptions
        {
            // Builds a new collection on every read: 24 hours times 4 quarter-hour steps gives 96
            // entries.
            get
            {
                ObservableCollection<string> times = new ObservableCollection<string>();

                for (int i = 0; i < 24; i++)
                {
                    // Only the hour and minute matter, because the date is dropped by the short
                    // time format, which follows the current culture; for example, hour 13 and
                    // minute 15 gives "1:15 PM" under en-US.
                    times.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 0, 0, DateTimeKind.Local).ToShortTimeString());
                    times.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 15, 0, DateTimeKind.Local).ToShortTimeString());
                    times.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 30, 0, DateTimeKind.Local).ToShortTimeString());
                    times.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i, 45, 0, DateTimeKind.Local).ToShortTimeString());
                }

                return times;
            }
        }

        /// <summary>
        /// Gets or sets the monday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Monday
        {
            get
            {
                return _monday;
            }
            set
            {
                _monday = value;
                RaisePropertyChanged(() => Monday);
            }
        }

        /// <summary>
        /// Gets or sets the tuesday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Tuesday
        {
            get
            {
                return _tuesday;
            }
            set
            {
                _tuesday = value;
                RaisePropertyChanged(() => Tuesday);
            }
        }

        /// <summary>
        /// Gets or sets the wednesday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Wednesday
        {
            get
            {
                return _wednesday;
            }
            set
            {
                _wednesday = value;
                RaisePropertyChanged(() => Wednesday);
            }
        }

        /// <summary>
        /// Gets or sets the thursday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Thursday
        {
            get
            {
                return _thursday;
            }
            set
            {
                _thursday = value;
                RaisePropertyChanged(() => Thursday);
            }
        }

        /// <summary>
        /// Gets or sets the friday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Friday
        {
            get
            {
                return _friday;
            }
            set
            {
                _friday = value;
                RaisePropertyChanged(() => Friday);
            }
        }

        /// <summary>
        /// Gets or sets the saturday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Saturday
        {
            get
            {
                return _saturday;
            }
            set
            {
                _saturday = value;
                RaisePropertyChanged(() => Saturday);
            }
        }

        /// <summary>
        /// Gets or sets the sunday advanced charge setting.
        /// </summary>
        public AdvancedChargeSettingViewModel Sunday
        {
            get
            {
                return _sunday;
            }
            set
            {
                _sunday = value;
                RaisePropertyChanged(() => Sunday);
            }
        }

        /// <summary>
        /// Gets list of day options for multi-day changes.
        /// </summary>
        public ObservableCollection<AdvancedChargeSettingViewModel> DayOptions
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
        /// Gets the command for transitioning to the time settings window.
        /// </summary>
        public ICommand TimeSettingsCommand
        {
            get
            {
                // Created on first read and reused after that; the same lazy pattern is used by
                // the other command properties below.
                if (_timeSettingsCommand == null)
                {
                    // The can-execute check keeps the dialog from opening when no day is enabled.
                    _timeSettingsCommand = new DelegateCommand<Torritix_Window>(NavigateToTimeSettings, CanNavigateToTimeSettings);
                }

                return _timeSettingsCommand;
            }
        }

        /// <summary>
        /// Gets the command for transitioning back to the main window.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    // Back and Cancel share NavigateBackToMain, so both discard unsaved edits in
                    // the same way.
                    _backCommand = new DelegateCommand<Torritix_Window>(NavigateBackToMain);
                }

                return _backCommand;
            }
        }

        /// <summary>
        /// Gets the command for saving the changed time settings.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand<IList>(SaveSettings);
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// Gets the command for cancelling the changed time settings.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand<Torritix_Window>(NavigateBackToMain);
                }

                return _cancelCommand;
            }
        }
        
        private void NavigateToTimeSettings(Torritix_Window owner)
        {
            // ShowDialog blocks here until the dialog closes; SaveSettings closes it through this
            // stored reference.
            _timeSettingsWindow = new AdvancedChargeTimeSettingsView();
            _timeSettingsWindow.ShowDialog();   // Need to use showdialog to prevent closing of plugin window.
        }

        private bool CanNavigateToTimeSettings(Torritix_Window owner)
        {
            return DayOptions.Count > 0;
        }

        private void NavigateBackToMain(Torritix_Window owner)
        {
            // Without an owner window nothing happens, not even the reload, so unsaved edits stay
            // in place.
            if (owner == null)
            {
                return;
            }

            // The reload builds new wrappers from the provider's current settings, so edits made
            // only in the old wrappers are lost.
            LoadAdvancedChargeInformation(); // Undo any changes that did not get saved.

            owner.Close();
        }

        private void SaveSettings(IList selectionList)
        {
            // The DataGrid binding is not working as expected when using the advanced charge settings themselves
            // as the ItemsSource.  To get around this, use updated viewmodels for the day options, re-create
            // the list of settings to be saved, and then perform save, and creation of the new wrappers.

            List<AdvancedChargeSetting> updatedSettings = new List<AdvancedChargeSetting>();
            // With two or more selected rows, the first item's start and end times are copied onto
            // every selected day, and only those days are saved. For example, if Monday 7:00–9:00
            // and Wednesday 8:00–10:00 are selected with Monday first, both are saved as
            // 7:00–9:00. With one or no row selected, every enabled day in DayOptions is saved as
            // edited.
            if (selectionList.Count > 1)
            {
                AdvancedChargeSettingViewModel firstDay = (AdvancedChargeSettingViewModel)selectionList[0];
                foreach (AdvancedChargeSettingViewModel day in selectionList)
                {
                    // The copy goes into the underlying data objects because those, not the
                    // wrappers, are what the provider receives.
                    day.SettingDataObject.StartOfDayTime = firstDay.StartOfDayTime;
                    day.SettingDataObject.EndOfDayTime = firstDay.EndOfDayTime;
                    updatedSettings.Add(day.SettingDataObject);
                }
            }
            else
            {
                foreach (AdvancedChargeSettingViewModel day in DayOptions)
                {
                    updatedSettings.Add(day.SettingDataObject);
                }
            }

            // Initiate the save.
            if (_provider != null)
            {
                try
                {                    
                    _provider.ChangeSettings(updatedSettings);
                    // Reloading after the write shows what the provider now holds and resets
                    // IsSaveRequired and the multi-day selection.
                    LoadAdvancedChargeInformation();

                    // Attempt to close the window.
                    if (_timeSettingsWindow != null)
                    {
                        _timeSettingsWindow.Close();
                        _timeSettingsWindow = null;
                    }
                }
                catch (Exception ex)
                {
                    // If the provider rejects the change, the reload and the close are skipped, so
                    // the dialog stays open with the user's edits.
                    App.ProcessError(AppErrorType.Error, ex, "GUI-ACVM4", true);
                }
            }
        }

        private void LoadAdvancedChargeInformation()
        {
            _loading = true;

            if (_provider != null)
            {
                try
                {
                    // Each day gets a new wrapper, and its PropertyChanged is subscribed only
                    // after it is created, so building the wrapper does not reach
                    // Setting_PropertyChanged.
                    Monday = new AdvancedChargeSettingViewModel(_provider.Monday);
                    Monday.PropertyChanged += Setting_PropertyChanged;

                    Tuesday = new AdvancedChargeSettingViewModel(_provider.Tuesday);
                    Tuesday.PropertyChanged += Setting_PropertyChanged;

                    Wednesday = new AdvancedChargeSettingViewModel(_provider.Wednesday);
                    Wednesday.PropertyChanged += Setting_PropertyChanged;

                    Thursday = new AdvancedChargeSettingViewModel(_provider.Thursday);
                    Thursday.PropertyChanged += Setting_PropertyChanged;

                    Friday = new AdvancedChargeSettingViewModel(_provider.Friday);
                    Friday.PropertyChanged += Setting_PropertyChanged;

                    Saturday = new AdvancedChargeSettingViewModel(_provider.Saturday);
                    Saturday.PropertyChanged += Setting_PropertyChanged;

                    Sunday = new AdvancedChargeSettingViewModel(_provider.Sunday);
                    Sunday.PropertyChanged += Setting_PropertyChanged;

                    // While _loading is set, this assignment is not sent back to the provider.
                    IsActive = _provider.IsActive;
                    IsEnabled = !_provider.IsReadOnly;

                    // These resets come after the day wrappers are replaced, so the page starts
                    // clean whatever the previous wrappers had reported.
                    IsMultiSaveSelected = false;
                    IsSaveRequired = false;
                    ErrorMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    App.ProcessError(AppErrorType.Error, ex, "GUI-ACVM5");
                }
            }

            _loading = false;

            // The days stay unset until a load has read every one of them
            if (Sunday != null)
            {
                RefreshDayOptions();
            }
        }

        private void RefreshDayOptions()
        {
            // Assumes all seven day properties are set; the caller checks this before calling.
            DayOptions.Clear();

            // Only enabled days are listed, checked in weekday order. For example, if only Tuesday
            // and Thursday are enabled, the list becomes Tuesday, Thursday, with Tuesday selected
            // and multi-day changes allowed.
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

            // Select the first option if it exists.
            if (DayOptions.Count > 0)
            {
                // When no day is enabled, SelectedDay is left holding whatever it held before.
                SelectedDay = DayOptions[0];
            }

            // Multi-day editing needs at least two enabled days to copy times between.
            IsMultiSaveEnabled = DayOptions.Count > 1;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a user change of IsActive outside a load reaches the provider; all other
            // property names pass through with no effect.
            if (!_loading && _provider != null)
            {
                switch (e.PropertyName)
                {
                    case "IsActive":
                        {
                            try
                            {
                                _provider.IsActive = IsActive;
                                // The reload that follows sets IsActive again, but because
                                // _loading is then true, this handler ignores it and does not
                                // write again.
                                LoadAdvancedChargeInformation();
                            }
                            catch (Exception ex)
                            {
                                App.ProcessError(AppErrorType.Error, ex, "GUI-ACVM6", true);
                            }
                        }
                        break;
                }
            }
        }

        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Casting with as lets events from other senders fall through with no effect.
            AdvancedChargeSettingViewModel changedSetting = sender as AdvancedChargeSettingViewModel;

            if (changedSetting != null && _provider != null)
            {
                switch (e.PropertyName)
                {
                    // Enabling or disabling a day is written to the provider immediately and for
                    // that day only, and then the option list is rebuilt. Other pending time edits
                    // are not saved by this.
                    case "IsEnabled":
                        {
                            try
                            {
                                List<AdvancedChargeSetting> changedSettings = new List<AdvancedChargeSetting> {changedSetting.SettingDataObject};
                                _provider.ChangeSettings(changedSettings);
                                RefreshDayOptions();
                            }
                            catch (Exception ex)
                            {
                                App.ProcessError(AppErrorType.Error, ex, "GUI-ACVM7", true);
                            }
                        }
                        break;
                    case "ErrorMessage":
                        {
                            // A day's validation message is copied to the page so it can be shown
                            // at page level.
                            ErrorMessage = changedSetting.ErrorMessage;
                        }
                        break;
                    default:
                        {
                            // Any other change to a day's properties, such as its times, only
                            // flags that a save is needed; nothing is written until SaveSettings
                            // runs.
                            IsSaveRequired = true;
                        }
                        break;
                }
            }
        }

        private void OnApplicationPageChange(object sender, EventArgs<NavigationItemType> ea)
        {
            // Upon switching to this feature ensure that any changes made while using the simulation
            // tool are reloaded from the provider.
            NavigationItemType pageType = ea.Data;

            // Other page types are ignored, so the reload happens only when this page becomes the
            // current one.
            if (pageType == NavigationItemType.AdvancedCharge)
            {
                LoadAdvancedChargeInformation();
            }
        }

        #region HelpCommand
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCmd == null)
                {
                    _helpCmd = new DelegateCommand(DoHelp);
                }
                return _helpCmd;
            }
        }
        void DoHelp()
        {
            // Opens the help page keyed to the time settings view, whichever view invoked the
            // command.
            MainViewModel.LaunchHelpPage(PageKeys.AdvancedChargeTimeSettingsView);
        }
        #endregion HelpCommand
    }
}
