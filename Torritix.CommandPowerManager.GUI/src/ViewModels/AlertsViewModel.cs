/*
 * Exposes per-alert on/off settings to a data-bound view, backed by an alerts provider from
 * MainProvider. Initialize must run first: it fills two dictionaries keyed by AlertType, one
 * caching whether each alert is on and one whether the user may change it, and it loads the saved
 * expanded state of five alert groups. Each alert property reads from those caches, and each
 * setter writes through the provider before updating the cache and raising a change notification.
 * Per-group restore commands reset a group's alerts to the provider's defaults and then refresh
 * every binding. Provider and settings failures go to App.ProcessError with a tag instead of
 * propagating.
 */
using Torritix.Clarity.MVVM;
using Torritix.CommandPowerManager.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Holds no alert data until Initialize runs. While _provider is null, every alert getter
    /// returns false and every alert setter does nothing, so anything bound before initialization
    /// sees all alerts as off and not editable.
    /// </summary>
    public class AlertsViewModel : ViewModel
    {
        /// <summary>
        /// Stays null until Initialize assigns it, and IsInitialized tests exactly this field. It
        /// therefore doubles as the flag that the on/off and editability dictionaries have been
        /// created.
        /// </summary>
        private AlertsProvider _provider = null;

        // Key: AlertType, Value: is enabled?
        private Dictionary<AlertType, bool> _values = null;
        // Key: AlertType, Value: is editable?
        private Dictionary<AlertType, bool> _isEnabled = null;

        #region ErrorMessage
        // ErrorMessage.
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Initialize clears this to an empty string. Nothing else in this class assigns it, so any
        /// other text comes from callers outside the class.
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
        #endregion // ErrorMessage

        /// <summary>
        /// Rebuilds both caches from scratch on each call, so a second call replaces the old
        /// entries instead of adding to them and cannot hit duplicate-key errors from Add. Every
        /// AlertType except UndefinedAlert gets an entry in both dictionaries even when the
        /// provider throws. That guarantee is what lets the alert getters index the dictionaries
        /// without checking for missing keys.
        /// </summary>
        public void Initialize()
        {
            // Assigning the provider is what switches IsInitialized to true for every alert
            // property and for the restore commands' enabled checks.
            _provider = MainProvider.GetAlertsProvider();

            // New dictionaries on every call, so entries from an earlier Initialize are discarded
            // instead of merged.
            _values = new Dictionary<AlertType, bool>();
            _isEnabled = new Dictionary<AlertType, bool>();
            // Clears any message left over from an earlier run through the property, so the view
            // is notified of the reset.
            ErrorMessage = string.Empty;

            // Enum.GetValues yields each declared AlertType once. Skipping UndefinedAlert means it
            // never has a cache entry, and no property in this class reads it.
            foreach (AlertType alert in Enum.GetValues(typeof(AlertType)))
            {
                if (alert != AlertType.UndefinedAlert)
                {
                    try
                    {
                        // IsAlertOn supplies the cached on/off state. IsAlertReadOnly is negated
                        // because _isEnabled stores whether the user may change the alert, which
                        // is the reverse of read-only.
                        _values.Add(alert, _provider.IsAlertOn(alert));
                        _isEnabled.Add(alert, !_provider.IsAlertReadOnly(alert));
                    }
                    catch (Exception ex)
                    {
                        // Which call threw decides what survives. If IsAlertOn threw, the alert
                        // has no entry yet and is recorded as off. If IsAlertReadOnly threw, the
                        // value already read from IsAlertOn is kept. In both cases the alert is
                        // then marked not editable.
                        if (!_values.ContainsKey(alert))
                            _values.Add(alert, false);
                        // Uses the indexer instead of Add, so this works whether or not the
                        // earlier Add for _isEnabled already ran.
                        _isEnabled[alert] = false;
                        // The failure is reported under tag GUI-AVM1, and the loop moves on to the
                        // next alert, so one failing alert does not stop the rest from loading.
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM1", true);
                    }
                }
            }

            // Read settings for alert group expanded indicators.
            ExpandGroupAdapter = App.ReadSetting<bool>(SETTING_EXPAND_ADAPTER, true, false);
            // These group lines and the adapter line just above go through the ExpandGroup
            // properties, so each raises a change notification and also calls App.SaveSetting,
            // writing the value just read straight back under the same key. The adapter group
            // passes true as the second argument where the other four pass false.
            ExpandGroupBattery = App.ReadSetting<bool>(SETTING_EXPAND_BATTERY, false, false);
            ExpandGroupDockingStation = App.ReadSetting<bool>(SETTING_EXPAND_DOCKINGSTATION, false, false);
            ExpandGroupThermal = App.ReadSetting<bool>(SETTING_EXPAND_THERMAL, false, false);
            ExpandGroupOther = App.ReadSetting<bool>(SETTING_EXPAND_OTHER, false, false);
        }

        /// <summary>
        /// True once Initialize has assigned _provider. Every alert getter, alert setter and
        /// IsEnabled property checks this before touching the dictionaries, which are null until
        /// Initialize.
        /// </summary>
        private bool IsInitialized { get { return (_provider != null); } }

        #region AdapterAlerts
        /// <summary>
        /// The five alerts that the adapter restore command resets and that its can-execute test
        /// inspects. Membership here affects only that command; each alert's bindable property is
        /// declared separately below.
        /// </summary>
        private readonly List<AlertType> GROUP_ADAPTER = new List<AlertType>()
        {
            AlertType.AdapterUnknown,
            AlertType.BelowSystemMinimum,
            AlertType.BelowMinimumForExpressCharge,
            AlertType.UndersizeAdapter,
            AlertType.PowerAdapterConnectedToNonPowerInput
        };

        /// <summary>
        /// Starts true, and Initialize replaces it with the value read from SETTING_EXPAND_ADAPTER.
        /// </summary>
        private bool _expandGroupAdapter = true;

        #region Constants
        /// <summary>
        /// Prefix joined to each setting name at compile time. For example, SETTING_EXPAND_ADAPTER
        /// becomes the string Alerts\ExpandAdapter.
        /// </summary>
        const string REGKEY_SETTINGS = @"Alerts\";
        const string SETTING_EXPAND_ADAPTER = REGKEY_SETTINGS + "ExpandAdapter";
        const string SETTING_EXPAND_BATTERY = REGKEY_SETTINGS + "ExpandBattery";
        const string SETTING_EXPAND_DOCKINGSTATION = REGKEY_SETTINGS + "ExpandDockingStation";
        const string SETTING_EXPAND_THERMAL = REGKEY_SETTINGS + "ExpandThermal";
        const string SETTING_EXPAND_OTHER = REGKEY_SETTINGS + "ExpandOther";
        #endregion Constants

        /// <summary>
        /// The setter has no equality check, so assigning the current value still notifies and
        /// saves. It updates the field and notifies before saving, so if SaveSetting throws, the
        /// in-memory value and the view keep the new state and the failure is reported as GUI-AVM2.
        /// </summary>
        public bool ExpandGroupAdapter
        {
            get { return _expandGroupAdapter; }
            set
            {
                _expandGroupAdapter = value;
                RaisePropertyChanged(() => this.ExpandGroupAdapter);

                try { App.SaveSetting(SETTING_EXPAND_ADAPTER, value); }
                catch (Exception ex) { App.ProcessError(AppErrorType.Error, ex, "GUI-AVM2", false); }
            }
        }

        #region RestoreAdapterDefaultsCommand
        private DelegateCommand _restoreAdapterDefaultsCmd = null;

        /// <summary>
        /// The command is built on first read and cached in _restoreAdapterDefaultsCmd, so every
        /// binding shares one instance. CanRestoreAdapterDefaults supplies its enabled state and
        /// DoRestoreAdapterDefaults its action.
        /// </summary>
        public ICommand RestoreAdapterDefaultsCommand
        {
            get
            {
                if (_restoreAdapterDefaultsCmd == null)
                {
                    _restoreAdapterDefaultsCmd = new DelegateCommand(DoRestoreAdapterDefaults, CanRestoreAdapterDefaults);
                }
                return _restoreAdapterDefaultsCmd;
            }
        }

        /// <summary>
        /// Stores whatever RestoreDefaultAlertSetting returns as each adapter alert's new cached
        /// on/off value. ForEach stops at the first exception: if the third of the five alerts
        /// throws, the first two hold their defaults and the last three keep their old values.
        /// RaiseAllPropertiesChanged runs after the catch either way, so the view rereads every
        /// property, including the partly updated ones.
        /// </summary>
        private void DoRestoreAdapterDefaults()
        {
            try
            {
                GROUP_ADAPTER.ForEach(alert => { _values[alert] = _provider.RestoreDefaultAlertSetting(alert); });
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-AVM3", true);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Returns false before Initialize, while the dictionaries are still null. After that it is
        /// true if at least one adapter alert is editable. For example, if only UndersizeAdapter
        /// has _isEnabled set to true, Any stops there and the command is enabled; if all five are
        /// read-only, it stays disabled. _values is only checked for null here and is never read.
        /// </summary>
        private bool CanRestoreAdapterDefaults()
        {
            if (_isEnabled == null || GROUP_ADAPTER == null || _values == null)
                return false;

            return GROUP_ADAPTER
                .Any<AlertType>(alert => _isEnabled[alert] );
        }

        #endregion RestoreAdapterDefaultsCommand

        #region AdapterUnknown
        /// <summary>
        /// Returns the cached state, not a fresh provider query, so it shows whatever Initialize,
        /// this setter or the adapter restore command last stored.
        /// </summary>
        public bool AdapterUnknown
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.AdapterUnknown];
                }
                return result;
            }
            // Writes to the provider first, then updates the cache and raises a notification only
            // if that call returns. On an exception the cache keeps its old value, no notification
            // is raised, and the error is reported as GUI-AVM4. Before Initialize the assignment
            // is silently ignored.
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.AdapterUnknown, value);
                        _values[AlertType.AdapterUnknown] = value;
                        RaisePropertyChanged(() => this.AdapterUnknown);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM4", true);
                    }
                }
            }
        }

        /// <summary>
        /// Reflects the negated IsAlertReadOnly result cached by Initialize. It is false before
        /// Initialize and for any alert whose provider query threw. The setter above does not
        /// consult it, so editability is enforced only through what the view binds to this value.
        /// </summary>
        public bool AdapterUnknownIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.AdapterUnknown];
                }
                return result;
            }
        }
        #endregion AdapterUnknown

        #region BelowSystemMinimum
        /// <summary>
        /// Follows the same read-from-cache, write-through-provider pattern as AdapterUnknown. It
        /// is the second entry in GROUP_ADAPTER, and setter failures are reported as GUI-AVM5.
        /// </summary>
        public bool BelowSystemMinimum
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.BelowSystemMinimum];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.BelowSystemMinimum, value);
                        _values[AlertType.BelowSystemMinimum] = value;
                        RaisePropertyChanged(() => this.BelowSystemMinimum);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM5", true);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only flag for the view. False until Initialize, and also false if the provider
        /// could not report whether this alert is read-only.
        /// </summary>
        public bool BelowSystemMinimumIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.BelowSystemMinimum];
                }
                return result;
            }
        }
        #endregion BelowSystemMinimum

        #region BelowMinimumExpressCharge
        /// <summary>
        /// Cached getter and provider-first setter for the express-charge minimum alert. A failed
        /// provider write leaves the cached value unchanged and reports GUI-AVM6.
        /// </summary>
        public bool BelowMinimumForExpressCharge
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.BelowMinimumForExpressCharge];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.BelowMinimumForExpressCharge, value);
                        _values[AlertType.BelowMinimumForExpressCharge] = value;
                        RaisePropertyChanged(() => this.BelowMinimumForExpressCharge);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM6", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability of BelowMinimumForExpressCharge, taken once from the provider during
        /// Initialize and not refreshed by the restore command.
        /// </summary>
        public bool BelowMinimumForExpressChargeIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.BelowMinimumForExpressCharge];
                }
                return result;
            }
        }
        #endregion BelowMinimumExpressCharge

        #region UndersizeAdapter
        /// <summary>
        /// Same pattern as the other adapter alerts. The provider call must succeed before the
        /// cache changes, and failures are reported as GUI-AVM7.
        /// </summary>
        public bool UndersizeAdapter
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UndersizeAdapter];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UndersizeAdapter, value);
                        _values[AlertType.UndersizeAdapter] = value;
                        RaisePropertyChanged(() => this.UndersizeAdapter);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM7", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize. Otherwise it returns the inverted read-only state recorded for
        /// UndersizeAdapter, which also counts toward enabling the adapter restore command.
        /// </summary>
        public bool UndersizeAdapterIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UndersizeAdapter];
                }
                return result;
            }
        }
        #endregion UndersizeAdapter

        #region PowerAdapterConnectedToNonPowerInput
        /// <summary>
        /// Last entry in GROUP_ADAPTER. The setter updates the cache only after SetAlertUserSetting
        /// returns, and failures are reported as GUI-AVM21.
        /// </summary>
        public bool PowerAdapterConnectedToNonPowerInput
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.PowerAdapterConnectedToNonPowerInput];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.PowerAdapterConnectedToNonPowerInput, value);
                        _values[AlertType.PowerAdapterConnectedToNonPowerInput] = value;
                        RaisePropertyChanged(() => this.PowerAdapterConnectedToNonPowerInput);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM21", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Initialize-time editability of this alert. A true value here alone is enough
        /// to enable RestoreAdapterDefaultsCommand.
        /// </summary>
        public bool PowerAdapterConnectedToNonPowerInputIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.PowerAdapterConnectedToNonPowerInput];
                }
                return result;
            }
        }
        #endregion PowerAdapterConnectedToNonPowerInput
        #endregion AdapterAlerts

        #region BatteryAlerts
        /// <summary>
        /// The eight battery alerts that the battery restore command resets and that its
        /// can-execute test checks. The order of this list sets the order in which defaults are
        /// restored.
        /// </summary>
        private readonly List<AlertType> GROUP_BATTERY = new List<AlertType>()
        {
            AlertType.BatteryUnknown,
            AlertType.CommunicationIssue,
            AlertType.HealthError_PermFail,
            AlertType.HealthFair_Caution2,
            AlertType.HealthGood_Caution1,
            AlertType.HealthPoor_Replace,
            AlertType.ReserveBatteryInsufficiantPower,
            AlertType.UnsupportedBatterySlice
        };

        /// <summary>
        /// Initial true is replaced in Initialize by the saved SETTING_EXPAND_BATTERY value.
        /// </summary>
        private bool _expandGroupBattery = true;
        /// <summary>
        /// Same set-notify-then-save order as ExpandGroupAdapter. A save failure keeps the new
        /// value in memory and is reported as GUI-AVM8.
        /// </summary>
        public bool ExpandGroupBattery
        {
            get { return _expandGroupBattery; }
            set
            {
                _expandGroupBattery = value;
                RaisePropertyChanged(() => this.ExpandGroupBattery);

                try { App.SaveSetting(SETTING_EXPAND_BATTERY, value); }
                catch (Exception ex) { App.ProcessError(AppErrorType.Error, ex, "GUI-AVM8", false); }
            }
        }

        #region RestoreBatteryDefaultsCommand
        private DelegateCommand _restoreBatteryDefaultsCmd = null;

        /// <summary>
        /// Built lazily on first access and then reused, pairing DoRestoreBatteryDefaults with
        /// CanRestoreBatteryDefaults.
        /// </summary>
        public ICommand RestoreBatteryDefaultsCommand
        {
            get
            {
                if (_restoreBatteryDefaultsCmd == null)
                {
                    _restoreBatteryDefaultsCmd = new DelegateCommand(DoRestoreBatteryDefaults, CanRestoreBatteryDefaults);
                }
                return _restoreBatteryDefaultsCmd;
            }
        }

        /// <summary>
        /// Replaces each battery alert's cached value with the provider's restored default, in list
        /// order. If, say, HealthFair_Caution2 (the fourth entry) throws, the first three are
        /// restored and the last five are untouched; the error is reported as GUI-AVM9, and all
        /// properties are refreshed regardless.
        /// </summary>
        private void DoRestoreBatteryDefaults()
        {
            try
            {
                GROUP_BATTERY.ForEach(alert => { _values[alert] = _provider.RestoreDefaultAlertSetting(alert); });
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-AVM9", true);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// False before Initialize. Afterwards it is true when any of the eight battery alerts is
        /// editable; for example, with only UnsupportedBatterySlice editable, Any reaches the last
        /// entry and returns true.
        /// </summary>
        private bool CanRestoreBatteryDefaults()
        {
            if (_isEnabled == null || GROUP_BATTERY == null || _values == null)
                return false;

            return GROUP_BATTERY
                .Any<AlertType>(alert => _isEnabled[alert]);
        }

        #endregion RestoreBatteryDefaultsCommand

        #region BatteryUnknown
        /// <summary>
        /// Reads the cached battery-unknown state. The setter commits to the provider before
        /// touching the cache and reports failures as GUI-AVM10.
        /// </summary>
        public bool BatteryUnknown
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.BatteryUnknown];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.BatteryUnknown, value);
                        _values[AlertType.BatteryUnknown] = value;
                        RaisePropertyChanged(() => this.BatteryUnknown);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM10", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability captured during Initialize; it stays false before then and after a failed
        /// provider query.
        /// </summary>
        public bool BatteryUnknownIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.BatteryUnknown];
                }
                return result;
            }
        }
        #endregion BatteryUnknown

        #region CommunicationIssue
        /// <summary>
        /// Standard cached getter and write-through setter. A provider exception leaves the old
        /// cached value and is reported as GUI-AVM11.
        /// </summary>
        public bool CommunicationIssue
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.CommunicationIssue];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.CommunicationIssue, value);
                        _values[AlertType.CommunicationIssue] = value;
                        RaisePropertyChanged(() => this.CommunicationIssue);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM11", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the provider reported this alert as writable when Initialize ran.
        /// </summary>
        public bool CommunicationIssueIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.CommunicationIssue];
                }
                return result;
            }
        }
        #endregion CommunicationIssue

        #region HealthError_PermFail
        /// <summary>
        /// Same read and write pattern for this battery health alert. The cache changes only once
        /// SetAlertUserSetting succeeds, and errors are reported as GUI-AVM12.
        /// </summary>
        public bool HealthError_PermFail
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.HealthError_PermFail];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.HealthError_PermFail, value);
                        _values[AlertType.HealthError_PermFail] = value;
                        RaisePropertyChanged(() => this.HealthError_PermFail);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM12", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability. A change in the provider's read-only state is not seen
        /// until Initialize runs again.
        /// </summary>
        public bool HealthError_PermFailIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.HealthError_PermFail];
                }
                return result;
            }
        }
        #endregion HealthError_PermFail

        #region HealthFair_Caution2
        /// <summary>
        /// Cached value with a provider-first setter. Failures are reported as GUI-AVM13 and leave
        /// the cached state as it was.
        /// </summary>
        public bool HealthFair_Caution2
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.HealthFair_Caution2];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.HealthFair_Caution2, value);
                        _values[AlertType.HealthFair_Caution2] = value;
                        RaisePropertyChanged(() => this.HealthFair_Caution2);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM13", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize; otherwise the inverted read-only flag stored for this alert.
        /// </summary>
        public bool HealthFair_Caution2IsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.HealthFair_Caution2];
                }
                return result;
            }
        }
        #endregion HealthFair_Caution2

        #region HealthGood_Caution1
        /// <summary>
        /// Follows the same pattern as the other battery alerts, with setter failures reported as
        /// GUI-AVM14.
        /// </summary>
        public bool HealthGood_Caution1
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.HealthGood_Caution1];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.HealthGood_Caution1, value);
                        _values[AlertType.HealthGood_Caution1] = value;
                        RaisePropertyChanged(() => this.HealthGood_Caution1);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM14", true);
                    }
                }
            }
        }

        /// <summary>
        /// Part of the battery group's editability set, so a true value here enables
        /// RestoreBatteryDefaultsCommand.
        /// </summary>
        public bool HealthGood_Caution1IsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.HealthGood_Caution1];
                }
                return result;
            }
        }
        #endregion HealthGood_Caution1

        #region HealthPoor_Replace
        /// <summary>
        /// Cached getter; the setter writes through the provider and reports failures as GUI-AVM15
        /// without changing the cache.
        /// </summary>
        public bool HealthPoor_Replace
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.HealthPoor_Replace];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.HealthPoor_Replace, value);
                        _values[AlertType.HealthPoor_Replace] = value;
                        RaisePropertyChanged(() => this.HealthPoor_Replace);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM15", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability recorded by Initialize for this alert, or false if that lookup failed.
        /// </summary>
        public bool HealthPoor_ReplaceIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.HealthPoor_Replace];
                }
                return result;
            }
        }
        #endregion HealthPoor_Replace

        #region ReserveBatteryInsufficiantPower
        /// <summary>
        /// Uses the alert name exactly as declared in AlertType. Same pattern as the other battery
        /// alerts, with errors reported as GUI-AVM16.
        /// </summary>
        public bool ReserveBatteryInsufficiantPower
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.ReserveBatteryInsufficiantPower];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.ReserveBatteryInsufficiantPower, value);
                        _values[AlertType.ReserveBatteryInsufficiantPower] = value;
                        RaisePropertyChanged(() => this.ReserveBatteryInsufficiantPower);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM16", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability. Before Initialize the dictionary is null, and the
        /// IsInitialized check is what prevents indexing it.
        /// </summary>
        public bool ReserveBatteryInsufficiantPowerIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.ReserveBatteryInsufficiantPower];
                }
                return result;
            }
        }
        #endregion ReserveBatteryInsufficiantPower

        #region UnsupportedBatterySlice
        /// <summary>
        /// Last entry in GROUP_BATTERY. The provider write must succeed before the cache and
        /// notification change, and failures are reported as GUI-AVM17.
        /// </summary>
        public bool UnsupportedBatterySlice
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UnsupportedBatterySlice];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UnsupportedBatterySlice, value);
                        _values[AlertType.UnsupportedBatterySlice] = value;
                        RaisePropertyChanged(() => this.UnsupportedBatterySlice);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM17", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability of the final battery alert.
        /// </summary>
        public bool UnsupportedBatterySliceIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UnsupportedBatterySlice];
                }
                return result;
            }
        }
        #endregion UnsupportedBatterySlice
        #endregion BatteryAlerts

        #region DockingStationAlerts
        /// <summary>
        /// The sixteen docking-station and USB-C alerts reset together by the docking restore
        /// command. Their list order is the restore order, which matters when one of them throws
        /// partway through.
        /// </summary>
        private readonly List<AlertType> GROUP_DOCKINGSTATION = new List<AlertType>()
        {
            AlertType.BatteryCannotPowerDockingStation,
            AlertType.DockFirmwareUpdateRequiresReboot,
            AlertType.DockConnectedToNonPowerInput,
            AlertType.MultipleDocksNotSupported,
            AlertType.UsbCCableCapabilityBelowDockRequirement,
            AlertType.UsbCPortCapabilityBelowDockRequirement,
            AlertType.UsbCPowerAdapterNotSupported,
            AlertType.DockPowerCapabilityBelowSystemMinimum,
            AlertType.UsbCCableIncompatibleWithPort,
            AlertType.UsbCPortPartialFuncitonalitySinglePortOnly,
            AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable,
            AlertType.UsbCPortDockConnectedToDisplayPort,
            AlertType.UsbCPortSinglePortVideoDataOnly,
            AlertType.UsbCDualCCableIsNotSupported,
            AlertType.UsbCDualCCableIsOnlySupported,
            AlertType.UsbCDualCDockIsNotCompatible
        };

        /// <summary>
        /// Overwritten in Initialize by the saved SETTING_EXPAND_DOCKINGSTATION value.
        /// </summary>
        private bool _expandGroupDockingStation = true;

        /// <summary>
        /// Notifies and then saves on every assignment, including the one made by Initialize. A
        /// save failure is reported as GUI-AVM18 and does not undo the change.
        /// </summary>
        public bool ExpandGroupDockingStation
        {
            get { return _expandGroupDockingStation; }
            set
            {
                _expandGroupDockingStation = value;
                RaisePropertyChanged(() => this.ExpandGroupDockingStation);

                try { App.SaveSetting(SETTING_EXPAND_DOCKINGSTATION, value); }
                catch (Exception ex) { App.ProcessError(AppErrorType.Error, ex, "GUI-AVM18", false); }
            }
        }

        #region RestoreDockingStationDefaultsCommand
        private DelegateCommand _restoreDockingStationDefaultsCmd = null;

        /// <summary>
        /// Lazily created and cached, pairing DoRestoreDockingStationDefaults with
        /// CanRestoreDockingStationDefaults.
        /// </summary>
        public ICommand RestoreDockingStationDefaultsCommand
        {
            get
            {
                if (_restoreDockingStationDefaultsCmd == null)
                {
                    _restoreDockingStationDefaultsCmd = new DelegateCommand(DoRestoreDockingStationDefaults, CanRestoreDockingStationDefaults);
                }
                return _restoreDockingStationDefaultsCmd;
            }
        }

        /// <summary>
        /// Restores defaults for all sixteen docking alerts in list order. If the ninth,
        /// UsbCCableIncompatibleWithPort, throws, the first eight take their defaults and the
        /// remaining seven keep their cached values. The error is reported as GUI-AVM19, and every
        /// property is re-notified afterwards.
        /// </summary>
        private void DoRestoreDockingStationDefaults()
        {
            try
            {
                GROUP_DOCKINGSTATION.ForEach(alert => { _values[alert] = _provider.RestoreDefaultAlertSetting(alert); });
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-AVM19", true);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// False before Initialize. Otherwise true as soon as any docking alert is editable, and
        /// false only when all sixteen are read-only or failed to load.
        /// </summary>
        private bool CanRestoreDockingStationDefaults()
        {
            if (_isEnabled == null || GROUP_DOCKINGSTATION == null || _values == null)
                return false;

            return GROUP_DOCKINGSTATION
                .Any<AlertType>(alert => _isEnabled[alert]);
        }

        #endregion RestoreDockingStationDefaultsCommand

        #region BatteryCannotPowerDockingStation
        /// <summary>
        /// First entry in GROUP_DOCKINGSTATION. It uses the cached getter and provider-first
        /// setter, with failures reported as GUI-AVM20.
        /// </summary>
        public bool BatteryCannotPowerDockingStation
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.BatteryCannotPowerDockingStation];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.BatteryCannotPowerDockingStation, value);
                        _values[AlertType.BatteryCannotPowerDockingStation] = value;
                        RaisePropertyChanged(() => this.BatteryCannotPowerDockingStation);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM20", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability captured during Initialize; false before then.
        /// </summary>
        public bool BatteryCannotPowerDockingStationIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.BatteryCannotPowerDockingStation];
                }
                return result;
            }
        }
        #endregion BatteryCannotPowerDockingStation

        #region DockFirmwareUpdateRequiresReboot
        /// <summary>
        /// Same cached read and write-through pattern. A failed provider write is reported as
        /// GUI-AVM23 and leaves the cache unchanged.
        /// </summary>
        public bool DockFirmwareUpdateRequiresReboot
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DockFirmwareUpdateRequiresReboot];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DockFirmwareUpdateRequiresReboot, value);
                        _values[AlertType.DockFirmwareUpdateRequiresReboot] = value;
                        RaisePropertyChanged(() => this.DockFirmwareUpdateRequiresReboot);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM23", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the inverted read-only state recorded for this alert when Initialize ran.
        /// </summary>
        public bool DockFirmwareUpdateRequiresRebootIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DockFirmwareUpdateRequiresReboot];
                }
                return result;
            }
        }
        #endregion DockFirmwareUpdateRequiresReboot

        #region DockConnectedToNonPowerInput
        /// <summary>
        /// Cached getter. The setter calls the provider first and reports failures as GUI-AVM24.
        /// </summary>
        public bool DockConnectedToNonPowerInput
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DockConnectedToNonPowerInput];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DockConnectedToNonPowerInput, value);
                        _values[AlertType.DockConnectedToNonPowerInput] = value;
                        RaisePropertyChanged(() => this.DockConnectedToNonPowerInput);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM24", true);
                    }
                }
            }
        }

        /// <summary>
        /// False if Initialize has not run or if the provider could not report this alert's
        /// read-only state.
        /// </summary>
        public bool DockConnectedToNonPowerInputIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DockConnectedToNonPowerInput];
                }
                return result;
            }
        }
        #endregion DockConnectedToNonPowerInput

        #region MultipleDocksNotSupported
        /// <summary>
        /// Same pattern as the other docking alerts, with failures reported as GUI-AVM26.
        /// </summary>
        public bool MultipleDocksNotSupported
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.MultipleDocksNotSupported];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.MultipleDocksNotSupported, value);
                        _values[AlertType.MultipleDocksNotSupported] = value;
                        RaisePropertyChanged(() => this.MultipleDocksNotSupported);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM26", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability for this docking alert.
        /// </summary>
        public bool MultipleDocksNotSupportedIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.MultipleDocksNotSupported];
                }
                return result;
            }
        }
        #endregion MultipleDocksNotSupported

        #region UsbCCableCapabilityBelowDockRequirement
        /// <summary>
        /// Provider-first setter with the cache updated only on success. Errors are reported as
        /// GUI-AVM27.
        /// </summary>
        public bool UsbCCableCapabilityBelowDockRequirement
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCCableCapabilityBelowDockRequirement];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCCableCapabilityBelowDockRequirement, value);
                        _values[AlertType.UsbCCableCapabilityBelowDockRequirement] = value;
                        RaisePropertyChanged(() => this.UsbCCableCapabilityBelowDockRequirement);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM27", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability flag; it stays false before Initialize.
        /// </summary>
        public bool UsbCCableCapabilityBelowDockRequirementIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                     result = _isEnabled[AlertType.UsbCCableCapabilityBelowDockRequirement];
                }
                return result;
            }
        }
        #endregion UsbCCableCapabilityBelowDockRequirement

        #region UsbCPortCapabilityBelowDockRequirement
        /// <summary>
        /// Same cached getter and write-through setter, with failures reported as GUI-AVM28.
        /// </summary>
        public bool UsbCPortCapabilityBelowDockRequirement
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPortCapabilityBelowDockRequirement];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPortCapabilityBelowDockRequirement, value);
                        _values[AlertType.UsbCPortCapabilityBelowDockRequirement] = value;
                        RaisePropertyChanged(() => this.UsbCPortCapabilityBelowDockRequirement);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM28", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability recorded once by Initialize and not updated by the docking restore command.
        /// </summary>
        public bool UsbCPortCapabilityBelowDockRequirementIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPortCapabilityBelowDockRequirement];
                }
                return result;
            }
        }
        #endregion UsbCPortCapabilityBelowDockRequirement

        #region UsbCPowerAdapterNotSupported
        /// <summary>
        /// Belongs to the docking group list, not the adapter group, so only the docking restore
        /// command resets it. Failures are reported as GUI-AVM22.
        /// </summary>
        public bool UsbCPowerAdapterNotSupported
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPowerAdapterNotSupported];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPowerAdapterNotSupported, value);
                        _values[AlertType.UsbCPowerAdapterNotSupported] = value;
                        RaisePropertyChanged(() => this.UsbCPowerAdapterNotSupported);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM22", true);
                    }
                }
            }
        }

        /// <summary>
        /// Inverted read-only state from Initialize, or false if unavailable.
        /// </summary>
        public bool UsbCPowerAdapterNotSupportedIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPowerAdapterNotSupported];
                }
                return result;
            }
        }
        #endregion UsbCPowerAdapterNotSupported

        #region DockPowerCapabilityBelowSystemMinimum
        /// <summary>
        /// Same pattern as the other docking alerts. A failed provider write is reported as
        /// GUI-AVM42 and leaves the cache alone.
        /// </summary>
        public bool DockPowerCapabilityBelowSystemMinimum
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DockPowerCapabilityBelowSystemMinimum];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DockPowerCapabilityBelowSystemMinimum, value);
                        _values[AlertType.DockPowerCapabilityBelowSystemMinimum] = value;
                        RaisePropertyChanged(() => this.DockPowerCapabilityBelowSystemMinimum);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM42", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize; otherwise this alert's cached editability.
        /// </summary>
        public bool DockPowerCapabilityBelowSystemMinimumIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DockPowerCapabilityBelowSystemMinimum];
                }
                return result;
            }
        }
        #endregion DockPowerCapabilityBelowSystemMinimum

        #region UsbCCableIncompatibleWithPort
        /// <summary>
        /// Ninth entry in GROUP_DOCKINGSTATION. Setter failures are reported as GUI-AVM43.
        /// </summary>
        public bool UsbCCableIncompatibleWithPort
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCCableIncompatibleWithPort];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCCableIncompatibleWithPort, value);
                        _values[AlertType.UsbCCableIncompatibleWithPort] = value;
                        RaisePropertyChanged(() => this.UsbCCableIncompatibleWithPort);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM43", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability captured when Initialize ran.
        /// </summary>
        public bool UsbCCableIncompatibleWithPortIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCCableIncompatibleWithPort];
                }
                return result;
            }
        }
        #endregion UsbCCableIncompatibleWithPort

        #region UsbCPortPartialFuncitonalitySinglePortOnly
        /// <summary>
        /// Uses the alert name exactly as declared in AlertType. Cached getter and provider-first
        /// setter, with errors reported as GUI-AVM44.
        /// </summary>
        public bool UsbCPortPartialFuncitonalitySinglePortOnly
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPortPartialFuncitonalitySinglePortOnly];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPortPartialFuncitonalitySinglePortOnly, value);
                        _values[AlertType.UsbCPortPartialFuncitonalitySinglePortOnly] = value;
                        RaisePropertyChanged(() => this.UsbCPortPartialFuncitonalitySinglePortOnly);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM44", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability; false before Initialize or after a failed lookup.
        /// </summary>
        public bool UsbCPortPartialFuncitonalitySinglePortOnlyIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPortPartialFuncitonalitySinglePortOnly];
                }
                return result;
            }
        }
        #endregion UsbCPortPartialFuncitonalitySinglePortOnly

        #region UsbCPortPartialFuncitonalityAlternatePortAvailable
        /// <summary>
        /// Same read and write pattern. The cache changes only after SetAlertUserSetting succeeds,
        /// and failures are reported as GUI-AVM45.
        /// </summary>
        public bool UsbCPortPartialFuncitonalityAlternatePortAvailable
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable, value);
                        _values[AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable] = value;
                        RaisePropertyChanged(() => this.UsbCPortPartialFuncitonalityAlternatePortAvailable);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM45", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability for this alert.
        /// </summary>
        public bool UsbCPortPartialFuncitonalityAlternatePortAvailableIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable];
                }
                return result;
            }
        }
        #endregion UsbCPortPartialFuncitonalityAlternatePortAvailable

        #region UsbCPortDockConnectedToDisplayPort
        /// <summary>
        /// Cached getter with a provider-first setter; failures are reported as GUI-AVM46.
        /// </summary>
        public bool UsbCPortDockConnectedToDisplayPort
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPortDockConnectedToDisplayPort];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPortDockConnectedToDisplayPort, value);
                        _values[AlertType.UsbCPortDockConnectedToDisplayPort] = value;
                        RaisePropertyChanged(() => this.UsbCPortDockConnectedToDisplayPort);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM46", true);
                    }
                }
            }
        }

        /// <summary>
        /// Inverted read-only flag recorded by Initialize.
        /// </summary>
        public bool UsbCPortDockConnectedToDisplayPortIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPortDockConnectedToDisplayPort];
                }
                return result;
            }
        }
        #endregion UsbCPortDockConnectedToDisplayPort

        #region UsbCDualCCableIsNotSupported
        /// <summary>
        /// Same pattern as the other docking alerts, with failures reported as GUI-AVM47.
        /// </summary>
        public bool UsbCDualCCableIsNotSupported
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCDualCCableIsNotSupported];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCDualCCableIsNotSupported, value);
                        _values[AlertType.UsbCDualCCableIsNotSupported] = value;
                        RaisePropertyChanged(() => this.UsbCDualCCableIsNotSupported);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM47", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize; otherwise the cached editability flag.
        /// </summary>
        public bool UsbCDualCCableIsNotSupportedIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCDualCCableIsNotSupported];
                }
                return result;
            }
        }
        #endregion UsbCDualCCableIsNotSupported

        #region UsbCDualCCableIsOnlySupported
        /// <summary>
        /// Cached getter and write-through setter. A provider failure is reported as GUI-AVM48 and
        /// leaves the old value.
        /// </summary>
        public bool UsbCDualCCableIsOnlySupported
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCDualCCableIsOnlySupported];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCDualCCableIsOnlySupported, value);
                        _values[AlertType.UsbCDualCCableIsOnlySupported] = value;
                        RaisePropertyChanged(() => this.UsbCDualCCableIsOnlySupported);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM48", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability captured during Initialize for this alert.
        /// </summary>
        public bool UsbCDualCCableIsOnlySupportedIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCDualCCableIsOnlySupported];
                }
                return result;
            }
        }
        #endregion UsbCDualCCableIsOnlySupported

        #region UsbCPortSinglePortVideoDataOnly
        /// <summary>
        /// Declared here after UsbCDualCCableIsOnlySupported but listed before it in
        /// GROUP_DOCKINGSTATION; only the list order affects restore. Failures are reported as
        /// GUI-AVM49.
        /// </summary>
        public bool UsbCPortSinglePortVideoDataOnly
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCPortSinglePortVideoDataOnly];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCPortSinglePortVideoDataOnly, value);
                        _values[AlertType.UsbCPortSinglePortVideoDataOnly] = value;
                        RaisePropertyChanged(() => this.UsbCPortSinglePortVideoDataOnly);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM49", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability; false before Initialize.
        /// </summary>
        public bool UsbCPortSinglePortVideoDataOnlyIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCPortSinglePortVideoDataOnly];
                }
                return result;
            }
        }
        #endregion UsbCPortSinglePortVideoDataOnly

        #region UsbCDualCDockIsNotCompatible
        /// <summary>
        /// Last docking alert in both the list and the declarations. Setter failures are reported
        /// as GUI-AVM50.
        /// </summary>
        public bool UsbCDualCDockIsNotCompatible
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbCDualCDockIsNotCompatible];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbCDualCDockIsNotCompatible, value);
                        _values[AlertType.UsbCDualCDockIsNotCompatible] = value;
                        RaisePropertyChanged(() => this.UsbCDualCDockIsNotCompatible);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM50", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability. A true value here alone enables
        /// RestoreDockingStationDefaultsCommand.
        /// </summary>
        public bool UsbCDualCDockIsNotCompatibleIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbCDualCDockIsNotCompatible];
                }
                return result;
            }
        }
        #endregion UsbCDualCDockIsNotCompatible
        #endregion DockingStationAlerts

        #region ThermalAlerts
        /// <summary>
        /// The three fan-failure alerts reset by the thermal restore command, in this order.
        /// </summary>
        private readonly List<AlertType> GROUP_THERMAL = new List<AlertType>()
        {
            AlertType.MinimalCpuFanFailure,
            AlertType.MinimalGpuFanFailure,
            AlertType.CatastrophicFanFailure
        };

        /// <summary>
        /// Initial true is replaced by the saved SETTING_EXPAND_THERMAL value during Initialize.
        /// </summary>
        private bool _expandGroupThermal = true;
        /// <summary>
        /// Set, notify, then save. A save failure is reported as GUI-AVM29 and leaves the new value
        /// in place.
        /// </summary>
        public bool ExpandGroupThermal
        {
            get { return _expandGroupThermal; }
            set
            {
                _expandGroupThermal = value;
                RaisePropertyChanged(() => this.ExpandGroupThermal);

                try { App.SaveSetting(SETTING_EXPAND_THERMAL, value); }
                catch (Exception ex) { App.ProcessError(AppErrorType.Error, ex, "GUI-AVM29", false); }
            }
        }

        #region RestoreThermalDefaultsCommand
        private DelegateCommand _restoreThermalDefaultsCmd = null;

        /// <summary>
        /// Created on first access and reused, pairing DoRestoreThermalDefaults with
        /// CanRestoreThermalDefaults.
        /// </summary>
        public ICommand RestoreThermalDefaultsCommand
        {
            get
            {
                if (_restoreThermalDefaultsCmd == null)
                {
                    _restoreThermalDefaultsCmd = new DelegateCommand(DoRestoreThermalDefaults, CanRestoreThermalDefaults);
                }
                return _restoreThermalDefaultsCmd;
            }
        }

        /// <summary>
        /// Restores the three thermal alerts in order. If MinimalGpuFanFailure throws,
        /// MinimalCpuFanFailure has already taken its default and CatastrophicFanFailure keeps its
        /// old value. The error is reported as GUI-AVM30, and all bindings are refreshed
        /// afterwards.
        /// </summary>
        private void DoRestoreThermalDefaults()
        {
            try
            {
                GROUP_THERMAL.ForEach(alert => { _values[alert] = _provider.RestoreDefaultAlertSetting(alert); });
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-AVM30", true);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// With three alerts, Any checks at most three flags. For example, if only
        /// CatastrophicFanFailure is editable, it returns true on the third check. Returns false
        /// before Initialize.
        /// </summary>
        private bool CanRestoreThermalDefaults()
        {
            if (_isEnabled == null || GROUP_THERMAL == null || _values == null)
                return false;

            return GROUP_THERMAL
                .Any<AlertType>(alert => _isEnabled[alert]);
        }

        #endregion RestoreThermalDefaultsCommand

        #region MinimalCpuFanFailure
        /// <summary>
        /// First thermal alert. Cached getter and provider-first setter, with failures reported as
        /// GUI-AVM31.
        /// </summary>
        public bool MinimalCpuFanFailure
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.MinimalCpuFanFailure];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.MinimalCpuFanFailure, value);
                        _values[AlertType.MinimalCpuFanFailure] = value;
                        RaisePropertyChanged(() => this.MinimalCpuFanFailure);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM31", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability recorded by Initialize; false before then.
        /// </summary>
        public bool MinimalCpuFanFailureIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.MinimalCpuFanFailure];
                }
                return result;
            }
        }
        #endregion MinimalCpuFanFailure

        #region MinimalGpuFanFailure
        /// <summary>
        /// Same pattern as the other thermal alerts; a failed provider write is reported as
        /// GUI-AVM41.
        /// </summary>
        public bool MinimalGpuFanFailure
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.MinimalGpuFanFailure];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.MinimalGpuFanFailure, value);
                        _values[AlertType.MinimalGpuFanFailure] = value;
                        RaisePropertyChanged(() => this.MinimalGpuFanFailure);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM41", true);
                    }
                }
            }
        }

        /// <summary>
        /// Inverted read-only state captured at Initialize time.
        /// </summary>
        public bool MinimalGpuFanFailureIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.MinimalGpuFanFailure];
                }
                return result;
            }
        }
        #endregion MinimalGpuFanFailure

        #region CatastrophicFanFailure
        /// <summary>
        /// Cached getter. The setter commits to the provider before updating the cache and reports
        /// failures as GUI-AVM32.
        /// </summary>
        public bool CatastrophicFanFailure
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.CatastrophicFanFailure];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.CatastrophicFanFailure, value);
                        _values[AlertType.CatastrophicFanFailure] = value;
                        RaisePropertyChanged(() => this.CatastrophicFanFailure);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM32", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability for the last thermal alert.
        /// </summary>
        public bool CatastrophicFanFailureIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.CatastrophicFanFailure];
                }
                return result;
            }
        }
        #endregion CatastrophicFanFailure

        #endregion ThermalAlerts

        #region OtherAlerts
        /// <summary>
        /// The nine remaining alerts reset by the "other" restore command, restored in this order.
        /// </summary>
        private readonly List<AlertType> GROUP_OTHER = new List<AlertType>()
        {
            AlertType.UsbDeviceNotRecognized,
            AlertType.UsbPortIncompatibility,
            AlertType.DisplayPortIncompatibility,
            AlertType.PowerPortIncompatibility,
            AlertType.DockPortDeviceIncompatibility,
            AlertType.PortPowerCapabilityBelowDeviceRequirement,
            AlertType.DockAttachmentDisabledSystemPort,
            AlertType.WirelessChargingThermalIssue,
            AlertType.WirelessChargingCoilOffset
        };

        /// <summary>
        /// Replaced in Initialize by the saved SETTING_EXPAND_OTHER value.
        /// </summary>
        private bool _expandGroupOther = true;

        /// <summary>
        /// Same set, notify and save sequence as the other group flags; a save failure is reported
        /// as GUI-AVM33.
        /// </summary>
        public bool ExpandGroupOther
        {
            get { return _expandGroupOther; }
            set
            {
                _expandGroupOther = value;
                RaisePropertyChanged(() => this.ExpandGroupOther);

                try { App.SaveSetting(SETTING_EXPAND_OTHER, value); }
                catch (Exception ex) { App.ProcessError(AppErrorType.Error, ex, "GUI-AVM33", false); }
            }
        }

        #region RestoreOtherDefaultsCommand
        private DelegateCommand _restoreOtherDefaultsCmd = null;

        /// <summary>
        /// Lazily built and cached, pairing DoRestoreOtherDefaults with CanRestoreOtherDefaults.
        /// </summary>
        public ICommand RestoreOtherDefaultsCommand
        {
            get
            {
                if (_restoreOtherDefaultsCmd == null)
                {
                    _restoreOtherDefaultsCmd = new DelegateCommand(DoRestoreOtherDefaults, CanRestoreOtherDefaults);
                }
                return _restoreOtherDefaultsCmd;
            }
        }

        /// <summary>
        /// Restores all nine alerts in list order and stops at the first provider exception. If the
        /// fifth, DockPortDeviceIncompatibility, throws, four are restored and five keep their
        /// cached values. The error is reported as GUI-AVM34 before all properties are re-notified.
        /// </summary>
        private void DoRestoreOtherDefaults()
        {
            try
            {
                GROUP_OTHER.ForEach(alert => { _values[alert] = _provider.RestoreDefaultAlertSetting(alert); });
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-AVM34", true);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// False before Initialize. Otherwise true when any of the nine alerts is editable.
        /// </summary>
        private bool CanRestoreOtherDefaults()
        {
            if (_isEnabled == null || GROUP_OTHER == null || _values == null)
                return false;

            return GROUP_OTHER
                .Any<AlertType>(alert => _isEnabled[alert]);
        }

        #endregion RestoreOtherDefaultsCommand

        #region UsbDeviceNotRecognized
        /// <summary>
        /// First entry in GROUP_OTHER. Cached getter and provider-first setter, with failures
        /// reported as GUI-AVM35.
        /// </summary>
        public bool UsbDeviceNotRecognized
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbDeviceNotRecognized];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbDeviceNotRecognized, value);
                        _values[AlertType.UsbDeviceNotRecognized] = value;
                        RaisePropertyChanged(() => this.UsbDeviceNotRecognized);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM35", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability recorded during Initialize; false before then.
        /// </summary>
        public bool UsbDeviceNotRecognizedIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbDeviceNotRecognized];
                }
                return result;
            }
        }
        #endregion UsbDeviceNotRecognized

        #region UsbPortIncompatibility
        /// <summary>
        /// Same pattern; a failed provider write is reported as GUI-AVM36 and leaves the cache
        /// alone.
        /// </summary>
        public bool UsbPortIncompatibility
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.UsbPortIncompatibility];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.UsbPortIncompatibility, value);
                        _values[AlertType.UsbPortIncompatibility] = value;
                        RaisePropertyChanged(() => this.UsbPortIncompatibility);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM36", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached inverted read-only flag for this alert.
        /// </summary>
        public bool UsbPortIncompatibilityIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.UsbPortIncompatibility];
                }
                return result;
            }
        }
        #endregion UsbPortIncompatibility

        #region DisplayPortIncompatibility
        /// <summary>
        /// Cached getter and write-through setter, with errors reported as GUI-AVM37.
        /// </summary>
        public bool DisplayPortIncompatibility
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DisplayPortIncompatibility];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DisplayPortIncompatibility, value);
                        _values[AlertType.DisplayPortIncompatibility] = value;
                        RaisePropertyChanged(() => this.DisplayPortIncompatibility);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM37", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize or when the provider's read-only query failed.
        /// </summary>
        public bool DisplayPortIncompatibilityIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DisplayPortIncompatibility];
                }
                return result;
            }
        }
        #endregion DisplayPortIncompatibility

        #region PowerPortIncompatibility
        /// <summary>
        /// Same pattern as the other alerts in this group; failures are reported as GUI-AVM38.
        /// </summary>
        public bool PowerPortIncompatibility
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.PowerPortIncompatibility];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.PowerPortIncompatibility, value);
                        _values[AlertType.PowerPortIncompatibility] = value;
                        RaisePropertyChanged(() => this.PowerPortIncompatibility);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM38", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability for this alert.
        /// </summary>
        public bool PowerPortIncompatibilityIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.PowerPortIncompatibility];
                }
                return result;
            }
        }
        #endregion PowerPortIncompatibility

        #region DockPortDeviceIncompatibility
        /// <summary>
        /// Provider-first setter with the cache updated only on success. Errors are reported as
        /// GUI-AVM39.
        /// </summary>
        public bool DockPortDeviceIncompatibility
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DockPortDeviceIncompatibility];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DockPortDeviceIncompatibility, value);
                        _values[AlertType.DockPortDeviceIncompatibility] = value;
                        RaisePropertyChanged(() => this.DockPortDeviceIncompatibility);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM39", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored editability; false before Initialize.
        /// </summary>
        public bool DockPortDeviceIncompatibilityIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DockPortDeviceIncompatibility];
                }
                return result;
            }
        }
        #endregion DockPortDeviceIncompatibility

        #region PortPowerCapabilityBelowDeviceRequirement
        /// <summary>
        /// Same cached read and write-through pattern, with failures reported as GUI-AVM40.
        /// </summary>
        public bool PortPowerCapabilityBelowDeviceRequirement
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.PortPowerCapabilityBelowDeviceRequirement];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.PortPowerCapabilityBelowDeviceRequirement, value);
                        _values[AlertType.PortPowerCapabilityBelowDeviceRequirement] = value;
                        RaisePropertyChanged(() => this.PortPowerCapabilityBelowDeviceRequirement);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM40", true);
                    }
                }
            }
        }

        /// <summary>
        /// Editability captured when Initialize ran.
        /// </summary>
        public bool PortPowerCapabilityBelowDeviceRequirementIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.PortPowerCapabilityBelowDeviceRequirement];
                }
                return result;
            }
        }
        #endregion PortPowerCapabilityBelowDeviceRequirement

        #region DockAttachmentDisabledSystemPort
        /// <summary>
        /// Listed in GROUP_OTHER, not in the docking group, so only the "other" restore command
        /// resets it. Failures are reported as GUI-AVM25.
        /// </summary>
        public bool DockAttachmentDisabledSystemPort
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.DockAttachmentDisabledSystemPort];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.DockAttachmentDisabledSystemPort, value);
                        _values[AlertType.DockAttachmentDisabledSystemPort] = value;
                        RaisePropertyChanged(() => this.DockAttachmentDisabledSystemPort);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM25", true);
                    }
                }
            }
        }

        /// <summary>
        /// Inverted read-only flag recorded by Initialize.
        /// </summary>
        public bool DockAttachmentDisabledSystemPortIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.DockAttachmentDisabledSystemPort];
                }
                return result;
            }
        }
        #endregion DockAttachmentDisabledSystemPort

        #region WirelessChargingThermalIssue
        /// <summary>
        /// Cached getter and provider-first setter; a failed provider write is reported as
        /// GUI-AVM46.
        /// </summary>
        public bool WirelessChargingThermalIssue
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.WirelessChargingThermalIssue];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.WirelessChargingThermalIssue, value);
                        _values[AlertType.WirelessChargingThermalIssue] = value;
                        RaisePropertyChanged(() => this.WirelessChargingThermalIssue);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM46", true);
                    }
                }
            }
        }

        /// <summary>
        /// False before Initialize; otherwise this alert's cached editability.
        /// </summary>
        public bool WirelessChargingThermalIssueIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.WirelessChargingThermalIssue];
                }
                return result;
            }
        }
        #endregion WirelessChargingThermalIssue

        #region WirelessChargingCoilOffset
        /// <summary>
        /// Last entry in GROUP_OTHER. Setter failures are reported as GUI-AVM47 and leave the
        /// cached value unchanged.
        /// </summary>
        public bool WirelessChargingCoilOffset
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _values[AlertType.WirelessChargingCoilOffset];
                }
                return result;
            }
            set
            {
                if (IsInitialized)
                {
                    try
                    {
                        _provider.SetAlertUserSetting(AlertType.WirelessChargingCoilOffset, value);
                        _values[AlertType.WirelessChargingCoilOffset] = value;
                        RaisePropertyChanged(() => this.WirelessChargingCoilOffset);
                    }
                    catch (Exception ex)
                    {
                        App.ProcessError(AppErrorType.Error, ex, "GUI-AVM47", true);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize-time editability. A true value here alone enables
        /// RestoreOtherDefaultsCommand.
        /// </summary>
        public bool WirelessChargingCoilOffsetIsEnabled
        {
            get
            {
                bool result = false;
                if (IsInitialized)
                {
                    result = _isEnabled[AlertType.WirelessChargingCoilOffset];
                }
                return result;
            }
        }
        #endregion WirelessChargingCoilOffset
        #endregion OtherAlerts
    }
}
