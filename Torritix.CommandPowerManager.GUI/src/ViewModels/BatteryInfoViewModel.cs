namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    using Clarity.MVVM;
    using Microsoft.Win32;
    using Torritix.CommandPowerManager.Objects;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Utility = GUI.Utility;

    /// <summary>
    /// BatteryInformationViewModel is the Battery Information Page ViewModel.
    /// </summary>
    public class BatteryInfoViewModel : Clarity.MVVM.ViewModel
    {
        private const int MAXIMUM_BATTERY_COUNT = 6;
        private const int NONTORRITIX_BATTERY_SYSTEMCHARGE = 101;
        private BatteryInfoProvider _provider;
        private Timer _timerPeakShiftStateRefresh = null;  // Periodic refresh for PeakShift state
        private Timer _timerPowerStateRefresh = null;      // Periodic refresh for power state
        private Timer _timerBatteryInfoUpdate = null;      // Battery Info update after we stabilize on a bunch of PnP events
        private bool _pendingBatteryInfoChange = false;    // True after we have recognized a PnP event
        private BatteryViewModel _battery1;
        private BatteryViewModel _battery2;
        private BatteryViewModel _battery3;
        private BatteryViewModel _battery4;
        private BatteryViewModel _battery5;
        private BatteryViewModel _battery6;
        private int _systemChargeLevel;
        private PowerChargerState _powerStatus;
        private PeakShiftState _peakShiftStatus;
        private bool _isSystemCharging;
        private bool _isPowerAdapterConnected;
        private bool _isBatteryExtenderActive;
        private bool _isSimulationMode;
        private bool _nonTorritixBatteryDetected = false;
        private string _errorMessage = string.Empty;
        private bool _isOrderBatteryLinkAvailable = false;
        private object _powerlock = new object();  // Use when updating power state
        private int _intervalPowerStateRefresh = 5120; // refresh interval in ms. Load existing override or fallback to default
        private int _intervalBatteryInfoUpdate = 256; // Time to wait for battery info to be updated (we use it for a callback) Load existing policy or fallback to default value
        private int _lastBatteryEventStabilizeTime = 2048; // Force refresh of power state if this many seconds elapsed since the last PnP event
        private object _batterylock = new object(); // Lock for modifying the timers
        private DelegateCommand _orderBatteryCmd = null;

        private int _ticksLastBatteryEvent = Environment.TickCount; // ticks from the last battery PnP event
        private BatteryHealthState[] _previousBatteryHealthState = new BatteryHealthState[MAXIMUM_BATTERY_COUNT]; // Previous battery health state
        private bool _zeroBatteriesPresent = true;

        /// <summary>
        /// Gets or sets message that is dislayed when a non Torritix battery is detected.
        /// </summary>
        public string NonTorritixBatteryErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => NonTorritixBatteryErrorMessage);
            }
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public BatteryInfoViewModel()
        {
            try
            {
                _provider = MainProvider.GetBatteryInfoProvider();
                _provider.BatteryAdded += new BatteryAddedEventHandler(Provider_OnBatteryAdded);
                _provider.BatteryRemoved += new BatteryRemovedEventHandler(Provider_OnBatteryRemoved);
                this.IsSimulationMode = MainProvider.SimulationMode;
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.StartupFatalError, ex, "GUI-BIMV2", false);
            }

            // Init Refresh timers
            _timerPeakShiftStateRefresh = new Timer(UpdatePeakShiftState, null, Timeout.Infinite, Timeout.Infinite);

            _intervalPowerStateRefresh = App.ReadSetting("power_interval", 5120); // Load existing override value or fallback to default  
            _timerPowerStateRefresh = new Timer(UpdateSystemPowerState, null, Timeout.Infinite, Timeout.Infinite);

            _intervalBatteryInfoUpdate = App.ReadSetting("battery_interval", 512); // Load existing policy value or fallback to default value
            _timerBatteryInfoUpdate = new Timer(BatteryInfoStabilizationWatcher, null, Timeout.Infinite, Timeout.Infinite);

            for (int index = 0; index < MAXIMUM_BATTERY_COUNT; index++)
            {
                _previousBatteryHealthState[index] = BatteryHealthState.NotPresent;
            }

            App.OnShutdown += OnApplicationShutdown;
            App.OnPageNavigation += OnApplicationPageChange;

            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
        }

        /// <summary>
        /// Initialize the battery data and timers.
        /// </summary>
        public void Initialize()
        {
            lock (_batterylock)
            {
                //The battery won't properly detect system removal until we do a query.
                LoadBatteryInformation();
            }

            // Init Peak shift status
            UpdatePeakShiftState();

            // Init the battery info values
            UpdateSystemPowerState();

            // Initialize the power state timer
            if (ZeroBatteriesPresent)
            {
                _timerPowerStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                _timerPowerStateRefresh.Change(_intervalPowerStateRefresh, _intervalPowerStateRefresh);
            }
        }

        /// <summary>
        /// Gets or sets the Battery ViewModel.
        /// </summary>
        public BatteryViewModel Battery1
        {
            get
            {
                return _battery1;
            }

            set
            {
                _battery1 = value;
                RaisePropertyChanged(() => Battery1);
                if (_battery1 != null)
                {
                    _battery1.Id = 1;
                    _battery1.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Battery ViewModel.
        /// </summary>
        public BatteryViewModel Battery2
        {
            get
            {
                return _battery2;
            }

            set
            {
                _battery2 = value;
                RaisePropertyChanged(() => Battery2);
                if (_battery2 != null)
                {
                    _battery2.Id = 2;
                    _battery2.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Battery ViewModel.
        /// </summary>
        public BatteryViewModel Battery3
        {
            get
            {
                return _battery3;
            }

            set
            {
                _battery3 = value;
                RaisePropertyChanged(() => Battery3);
                if (_battery3 != null)
                {
                    _battery3.Id = 3;
                    _battery3.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Battery ViewModel.
        /// </summary>
        public BatteryViewModel Battery4
        {
            get
            {
                return _battery4;
            }

            set
            {
                _battery4 = value;
                RaisePropertyChanged(() => Battery4);
                if (_battery4 != null)
                {
                    _battery4.Id = 4;
                    _battery4.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets Battery number 5
        /// </summary>
        public BatteryViewModel Battery5
        {
            get
            {
                return _battery5;
            }

            set
            {
                _battery5 = value;
                RaisePropertyChanged(() => Battery5);
                if (_battery5 != null)
                {
                    _battery5.Id = 5;
                    _battery5.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets Battery number 6
        /// </summary>
        public BatteryViewModel Battery6
        {
            get
            {
                return _battery6;
            }

            set
            {
                _battery6 = value;
                RaisePropertyChanged(() => Battery6);
                if (_battery6 != null)
                {
                    _battery6.Id = 6;
                    _battery6.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets the System charge level.
        /// </summary>
        public int SystemChargeLevel
        {
            get
            {
                return _systemChargeLevel;
            }

            set
            {
                _systemChargeLevel = value;
                RaisePropertyChanged(() => SystemChargeLevel);
            }
        }

        /// <summary>
        /// Gets or sets the Power Status
        /// </summary>
        public PowerChargerState PowerStatus
        {
            get
            {
                return _powerStatus;
            }

            set
            {
                _powerStatus = value;
                RaisePropertyChanged(() => PowerStatus);
            }
        }

        /// <summary>
        /// Gets or sets the Peak Shift Status
        /// </summary>
        public PeakShiftState PeakShiftStatus
        {
            get
            {
                return _peakShiftStatus;
            }

            set
            {
                _peakShiftStatus = value;
                RaisePropertyChanged(() => PeakShiftStatus);
            }
        }

        /// <summary>
        /// Gets or sets wether system is charging. True if at least one battery is charging.
        /// </summary>
        public bool IsSystemCharging
        {
            get
            {
                return _isSystemCharging;
            }

            set
            {
                _isSystemCharging = value;
                RaisePropertyChanged(() => IsSystemCharging);
            }
        }

        /// <summary>
        /// Gets or sets wether the AC Adapter is currently plugged in. True if system is external power.
        /// </summary>
        public bool IsPowerAdapterConnected
        {
            get
            {
                return _isPowerAdapterConnected;
            }

            set
            {
                _isPowerAdapterConnected = value;
                RaisePropertyChanged(() => IsPowerAdapterConnected);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Battery Extender is running
        /// </summary>
        public bool IsBatteryExtenderActive
        {
            get
            {
                return _isBatteryExtenderActive;
            }

            set
            {
                _isBatteryExtenderActive = value;
                RaisePropertyChanged(() => IsBatteryExtenderActive);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Command Power Manager is running in simulation mode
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
        /// Gets or sets wether all batteries are not present or invalid.
        /// </summary>
        public bool ZeroBatteriesPresent
        {
            get
            {
                return _zeroBatteriesPresent;
            }

            set
            {
                _zeroBatteriesPresent = value;
                RaisePropertyChanged(() => ZeroBatteriesPresent);
            }
        }

        /// <summary>
        /// Gets or sets wether a non-Torritix battery is installed in the system.
        /// </summary>
        public bool NonTorritixBatteryDetected
        {
            get { return _nonTorritixBatteryDetected; }
            set
            {
                _nonTorritixBatteryDetected = value;
                RaisePropertyChanged(() => NonTorritixBatteryDetected);
            }
        }

        /// <summary>
        /// Gets or sets list of Batteries
        /// </summary>
        public List<BatteryViewModel> Batteries
        {
            get 
            {
                List<BatteryViewModel> list = new List<BatteryViewModel>();

                if (Battery1 != null)
                {
                    list.Add(Battery1);
                }

                if (Battery2 != null)
                {
                    list.Add(Battery2);
                }

                if (Battery3 != null)
                {
                    list.Add(Battery3);
                }

                if (Battery4 != null)
                {
                    list.Add(Battery4);
                }

                if (Battery5 != null)
                {
                    list.Add(Battery5);
                }

                if (Battery6 != null)
                {
                    list.Add(Battery6);
                }

                return list; 
            }

            set
            {
                int count = value.Count();
                #region Initialize batteries to null
                if (count < 1)
                {
                    Battery1 = null;
                }

                if (count < 2)
                {
                    Battery2 = null;
                }

                if (count < 3)
                {
                    Battery3 = null;
                }

                if(count < 4)
                {
                    Battery4 = null;
                }
                if (count < 5)
                {
                    Battery5 = null;
                }
                if (count < 6)
                {
                    Battery6 = null;
                }
                #endregion

                if (count >= 1)
                {
                    Battery1 = value.ElementAt(0);
                }

                if (count >= 2)
                {
                    Battery2 = value.ElementAt(1);
                }

                if (count >= 3)
                {
                    Battery3 = value.ElementAt(2);
                }

                if (count >= 4)
                {
                    Battery4 = value.ElementAt(3);
                }

                if (count >= 5)
                {
                    Battery5 = value.ElementAt(4);
                }

                if (count >= 6)
                {
                    Battery6 = value.ElementAt(5);
                }
            }
        }

        /// <summary>
        /// Updates the PeakShift State
        /// </summary>
        /// <remarks>
        /// The logic is as follows:
        /// If the PeakShift State Change SWI is not supported or not enabled, set state to None.
        /// Call the provider.  If it's null, or inactive, don't bother checking again.
        /// Otherwise, get the state and next query time.
        /// Set the PeakShiftStatus UI element to the current state.
        /// Start the timer if we are in Checkpoint, Peak, or Recovery.  Otherwise stop it.
        /// </remarks>
        /// <param name="state">State</param>
        private void UpdatePeakShiftState(object state=null)
        {
            PeakShiftState currentState = PeakShiftState.Undefined;
            TimeSpan delay;

            if (MainProvider.IsFeatureSupported(PowerManagerFeatures.PeakShift) && MainProvider.IsFeatureEnabled(PowerManagerFeatures.PeakShift))
            {
                PeakShiftProvider psProvider = MainProvider.GetPeakShiftProvider();
                if (psProvider != null && psProvider.IsActive == true)
                {
                    currentState = psProvider.GetCurrentState(out delay);
                    if (delay != TimeSpan.Zero)
                    {
                        delay = delay.Add(new TimeSpan(0, 0, 3));
                        _timerPeakShiftStateRefresh.Change(delay, TimeSpan.Zero);
                    }
                    else
                    {
                        _timerPeakShiftStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                }
                else
                {
                    _timerPeakShiftStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }

            PeakShiftStatus = currentState;
        }

        /// <summary>
        /// Updates the system power state
        /// </summary>
        private void UpdateSystemPowerState(object state = null)
        {
            lock (_powerlock)
            {
                try
                {
                    ZeroBatteriesPresent = !_provider.IsBatteryConnected;
                }
                catch (Exception ex)
                {
                    App.ProcessError(AppErrorType.Error, ex, "GUI-BIMV7", false);
                }

                NonTorritixBatteryErrorMessage = string.Empty;
                if (ZeroBatteriesPresent)
                {
                    Batteries.ForEach(
                        delegate(BatteryViewModel battery)
                        {
                            battery.Health = BatteryHealthState.NotPresent;
                        });

                    _timerPowerStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
                    IsBatteryExtenderActive = false;
                    NonTorritixBatteryDetected = false;
                }
                else
                {
                    NonTorritixBatteryDetected = Batteries.Any(item => item.ManufacturerType == BatteryManufacturerType.NonTorritix);
                    if (NonTorritixBatteryDetected)
                    {
                        // Override the battery display
                        NonTorritixBatteryErrorMessage = App.LoadResource<string>("localNonTorritixBatteryDetectedError");

                        // Set connections indicators
                        IsPowerAdapterConnected = false;

                        // Set charge info
                        SystemChargeLevel = NONTORRITIX_BATTERY_SYSTEMCHARGE;
                        PowerStatus = PowerChargerState.BatteryPower;
                        IsSystemCharging = false;
                    }
                    else
                    {
                        try
                        {
                            // Set connections indicators
                            IsPowerAdapterConnected = _provider.IsSystemPluggedIn;

                            // Set charge info
                            SystemChargeLevel = _provider.SystemChargeLevel;

                            // Look at the state of the Battery Extender module to see if it's running
                            UpdateBatteryExtenderState();
                        }
                        catch (Exception ex)
                        {
                            App.ProcessError(AppErrorType.Error, ex, "GUI-BIMV4", false);
                        }

                        bool tempSystemCharging = false;

                        foreach (BatteryViewModel bat in this.Batteries)
                        {
                            if (bat.Health != BatteryHealthState.NotPresent)
                            {
                                if (bat.UpdateChargeValues(_provider.IsSystemPluggedIn))
                                {
                                    // raising the on property changed event in 
                                    // order to make the progressbar to animate
                                    // as the charging status has changed
                                    this.RaisePropertyChanged(string.Format("Battery{0}", bat.Id));
                                }

                                if (!tempSystemCharging && bat.IsCharging)
                                {
                                    tempSystemCharging = true;
                                }
                            }
                        }

                        IsSystemCharging = tempSystemCharging;

                        if (IsSystemCharging)
                        {
                            PowerStatus = PowerChargerState.ACPowerCharging;
                        }
                        else
                        {
                            if (IsPowerAdapterConnected)
                            {
                                PowerStatus = PowerChargerState.ACPowerNotCharging;
                            }
                            else
                            {
                                PowerStatus = PowerChargerState.BatteryPower;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates wether the Battery Extender module is running
        /// </summary>
        private void UpdateBatteryExtenderState()
        {
            BatteryExtenderProvider beProvider = MainProvider.GetBatteryExtenderProvider(false);

            if (beProvider != null)
            {
                this.IsBatteryExtenderActive = beProvider.IsActive;
            }
        }

        /// <summary>
        /// Loads battery information.
        /// </summary>
        private void LoadBatteryInformation()
        {
            if (_provider == null)
            {
                return;
            }

            if (_provider.BatteryCount > 0)
            {
                List<BatteryInfo> batInfoList = null;
                BatteryInformationFeatures supportedFeatures = BatteryInformationFeatures.None;

                // get the list of batteries and the information features available
                try
                {
                    batInfoList = _provider.BatteryInformation;
                    supportedFeatures = _provider.AvailableBatteryInformationFeatures;
                }
                catch (Exception ex)
                {
                    App.ProcessError(AppErrorType.FatalError, ex, "GUI-BIMV1");
                }

                if (batInfoList != null)
                {
                    List<BatteryViewModel> batteryList = new List<BatteryViewModel>();
                    BatteryViewModel batteryVM;

                    foreach (BatteryInfo info in batInfoList)
                    {
                        batteryVM = new BatteryViewModel(
                                        info,
                                        _provider.IsSystemPluggedIn);
                        batteryVM.SupportedInfoFeatures = supportedFeatures;
                        batteryList.Add(batteryVM);
                    }

                    // sort the batteries by the battery id
                    batteryList.Sort(delegate(BatteryViewModel lower, BatteryViewModel higher)
                    {
                        return lower.Id - higher.Id;
                    });

                    ZeroBatteriesPresent = batteryList.All(battery => battery.Health == BatteryHealthState.NotPresent) || !_provider.IsBatteryConnected;
                    NonTorritixBatteryErrorMessage = string.Empty;

                    if (ZeroBatteriesPresent)
                    {
                        batteryList.ForEach(
                            delegate(BatteryViewModel battery)
                            {
                                battery.Health = BatteryHealthState.NotPresent;
                            });

                        ExpandRemovedBattery(batteryList);
                        NonTorritixBatteryDetected = false;
                    }
                    else
                    {
                        // Check for non-torritix batteries and prepare error message
                        NonTorritixBatteryDetected = batteryList.Any(item => item.ManufacturerType == BatteryManufacturerType.NonTorritix);
                        if (NonTorritixBatteryDetected)
                        {                            
                            NonTorritixBatteryErrorMessage = App.LoadResource<string>("localNonTorritixBatteryDetectedError");
                        }

                        // Expand Added Battery
                        ExpandInsertedBattery(batteryList);
                    }

                    for (int index = 0; index < _provider.BatteryCount; index++)
                    {
                        _previousBatteryHealthState[index] = batteryList[index].Health;
                    }

                    Batteries = batteryList;
                }
            }
        }

        /// <summary>
        /// This function will always expand a battery (the first Battery is expanded by default). 
        /// </summary>
        /// <param name="batteryList">list of batteries</param>
        private void ExpandRemovedBattery(List<BatteryViewModel> batteryList)
        {
            bool expanded = false;

            // check for an expanded battery. If one exists leave that battery expanded. Else expand the first battery which exists.
            for (int index = 0; index < _provider.BatteryCount; index++)
            {
                if (_previousBatteryHealthState[index] != BatteryHealthState.NotPresent)
                {
                    batteryList[index].IsBatteryExpanded = true;
                    expanded = true;
                    break;
                }
            }

            if (!expanded)
            {
                batteryList[0].IsBatteryExpanded = true;
            }
        }

        private void ExpandInsertedBattery(List<BatteryViewModel> batteryList)
        {
            bool expanded = false;
            int existIndex = 0;

            // find battery which is inserted and earlier not present
            foreach (BatteryViewModel battery in batteryList)
            {
                if (battery.Health != BatteryHealthState.NotPresent && _previousBatteryHealthState[existIndex] == BatteryHealthState.NotPresent)
                {
                    batteryList[existIndex].IsBatteryExpanded = true;
                    expanded = true;
                    break;
                }

                existIndex++;
            }

            // if newly inserted batteyr is not found then expand the first battery which exist. (incase of margin change pnp events)
            if (!expanded)
            {
                // expand the first battery in the list whose status is existing.
                foreach (BatteryViewModel battery in batteryList)
                {
                    if (battery.Health != BatteryHealthState.NotPresent)
                    {
                        battery.IsBatteryExpanded = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// This event will be raised when the battery is removed.
        /// </summary>
        private void Provider_OnBatteryRemoved()
        {
            lock (_batterylock)  //Multiple PnP events may occur at once, so we set up a timer that measures the time between them.
            {
                _ticksLastBatteryEvent = Environment.TickCount;

                if (!_pendingBatteryInfoChange)
                {
                    NewBatteryChangeEvent();
                }
            }
        }

        /// <summary>
        /// This event will be raised when the battery is added.
        /// </summary>
        private void Provider_OnBatteryAdded()
        {
            lock (_batterylock)  //Multiple PnP events may occur at once, so we set up a timer that measures the time between them.
            {
                _ticksLastBatteryEvent = Environment.TickCount;

                if (!_pendingBatteryInfoChange)
                {
                    NewBatteryChangeEvent();
                }
            }
        }
        /// <summary>
        /// Called when we recognized the added/removed of a battery
        /// </summary>
        private void NewBatteryChangeEvent()
        {
            _pendingBatteryInfoChange = true;

            // Disable battery status updates for a moment
            _timerPowerStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
            Batteries.ForEach(delegate(BatteryViewModel battery)
            {
                // Tell all batteries to ignore state updates until information is refreshed
                battery.IsNewInstancePending = true;
            });

            _timerBatteryInfoUpdate.Change(_intervalBatteryInfoUpdate, _intervalBatteryInfoUpdate);
        }

        /// <summary>
        /// We keep track of time since the last battery PnP event.  
        /// If enough time has elapsed, we refresh the information.
        /// </summary>
        /// <param name="state"></param>
        private void BatteryInfoStabilizationWatcher(object state)
        {
            lock (_batterylock)  
            {
                if (Environment.TickCount - _ticksLastBatteryEvent > _lastBatteryEventStabilizeTime)
                {
                    LoadBatteryInformation();
                    UpdateSystemPowerState();

                    if (!ZeroBatteriesPresent)
                    {
                        _timerPowerStateRefresh.Change(_intervalPowerStateRefresh, _intervalPowerStateRefresh);                     
                    }

                    _pendingBatteryInfoChange = false;

                    // Stop the information refresh timer
                    _timerBatteryInfoUpdate.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// OnApplicationShutdown is an event handler called when the application is being closed.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="ea">EventArgs</param>
        private void OnApplicationShutdown(object sender, EventArgs ea)
        {
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            _timerBatteryInfoUpdate.Dispose();
            _timerPowerStateRefresh.Dispose();
            _timerPeakShiftStateRefresh.Dispose();

            _provider.Dispose();
            _provider = null;
        }

        /// <summary>
        /// OnApplicationPageChange handles page navigation events so that we can hibernate refreshing timer on pages we are not visible
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="ea">EventArgs</param>
        private void OnApplicationPageChange(object sender, Utility.EventArgs<NavigationItemType> ea)
        {
            NavigationItemType type = ea.Data;

            if (type == NavigationItemType.BatteryInformation)
            {
                // We make this call so that the UI touches the Batteries PropertyChanged delegate.
                // First chance we get.  It ensures that we can subscribe to the battery's events
                // without impacting application startup time.
                Application.Current.Dispatcher.BeginInvoke(new Action(Initialize), DispatcherPriority.Background);
            }
            else
            {
                _timerPowerStateRefresh.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// SystemEvents_PowerModeChanged is an event handler called when the power mode is changed
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e"> PowerModeChangedEventArgs</param>
        void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            try
            {
                switch (e.Mode)
                {
                    case PowerModes.StatusChange:
                                    UpdateSystemPowerState();
                    break;

                    case PowerModes.Resume:
                            Initialize();
                    break;
                }
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-BIMV5", false);
            }

        }

        #region LinkInfo

        /// <summary>
        /// Gets or sets a value indicating if battery link option needs to be visible on battery page.
        /// </summary>
        public bool IsOrderBatteryLinkAvailable
        {
            get { return _isOrderBatteryLinkAvailable; }

            set
            {
                _isOrderBatteryLinkAvailable = value;
                RaisePropertyChanged(() => IsOrderBatteryLinkAvailable);
            }
        }

        /// <summary>
        /// Binding for onclick of order battery image.
        /// </summary>
        public ICommand OrderBatteryCommand
        {
            get
            {
               if(_orderBatteryCmd == null)
               {
                   _orderBatteryCmd = new DelegateCommand(LaunchOrderBatteryUrl, CanLaunchOrderBatteryUrl);
               }

               return _orderBatteryCmd;
            }
        }

        /// <summary>
        /// This method launches the Order Battery Url.
        /// </summary>
        private void LaunchOrderBatteryUrl()
        {
            string url = string.Empty;
            try
            {
                LinksProvider linksProvider = MainProvider.GetLinksProvider();
                url = linksProvider.OrderBatteryUrl;

                if (!string.IsNullOrEmpty(url))
                {
                    Process.Start(url);
                }
            }
            catch (Exception e)
            {
                e.Data.Add("URL", url);
                App.ProcessError(e, "GUI-MVM2");
            }
        }

        /// <summary>
        /// This method verifies the Order Battery Url. If url not present menu option will be hidden.
        /// </summary>
        /// <returns>Status of Order Battery Url.</returns>
        private bool CanLaunchOrderBatteryUrl()
        {
            bool isUrlAvailable = false;
            string url = string.Empty;
            try
            {
                LinksProvider linksProvider = MainProvider.GetLinksProvider();
                url = linksProvider.OrderBatteryUrl;
                isUrlAvailable = !string.IsNullOrEmpty(url);
            }
            catch (Exception e)
            {
                e.Data.Add("URL", url);
                App.ProcessError(AppErrorType.Error, e, "GUI-MVM3", false);
            }

            IsOrderBatteryLinkAvailable = isUrlAvailable;

            return isUrlAvailable;
        }

        #endregion
    }
}
