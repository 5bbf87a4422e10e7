/*
 * Backs the main power-manager window. The constructor restores the saved window size and state,
 * then builds the navigation list from the features that are both supported and enabled, and then
 * fetches the battery-info and links providers. The width, height and state setters write accepted
 * values back to settings as the user resizes. Each feature's view model is created on first
 * access and kept in a static field, so every MainViewModel instance shares it.
 * InitializeViewModels runs Initialize on them separately. The help command opens a localized help
 * page, falling back to English, and the feedback command opens a feedback URL that is looked up
 * once and cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.CommandPowerManager.Objects;
using Torritix.Clarity.MVVM;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{

    public class MainViewModel : ViewModel
    {
        #region Constants

        /// <summary>
        /// These defaults are used when no saved value exists. They are also the field
        /// initializers, so they remain in effect when a maximized state is restored without
        /// reading a size.
        /// </summary>
        private const double DEFAULT_WINDOW_WIDTH = 1060;
        private const double DEFAULT_WINDOW_HEIGHT = 610;
        private const WindowState DEFAULT_WINDOW_STATE = WindowState.Normal;

        /// <summary>
        /// These are the minimum sizes. A restored size below them is raised to them, and the size
        /// setters save only values at or above them.
        /// </summary>
        private const double MIN_WINDOW_WIDTH = 750;
        private const double MIN_WINDOW_HEIGHT = 600;

        /// <summary>
        /// This is the prefix for each settings key, so REGVAL_WIDTH is "MainWindow\Width".
        /// </summary>
        private const string REGKEY_MAIN_WINDOW = @"MainWindow\";
        private const string REGVAL_WIDTH = REGKEY_MAIN_WINDOW + "Width";
        private const string REGVAL_HEIGHT = REGKEY_MAIN_WINDOW + "Height";
        private const string REGVAL_WINDOW_STATE = REGKEY_MAIN_WINDOW + "WindowState";
        #endregion


        #region Constructors

        public MainViewModel()
        {
            // Only the provider lookups are wrapped. A failure there is reported as a fatal
            // startup error tagged GUI-MVM1.
            RestoreLastSavedWindowSettings();
            SetupNavigation();
            try
            {
                _batteryInfoProvider = MainProvider.GetBatteryInfoProvider();
                // ShowFeedback and DoLaunchFeedback read this provider.
                _linksProvider = MainProvider.GetLinksProvider();
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.StartupFatalError, ex, "GUI-MVM1");
            }
        }
        #endregion

        public NavigationViewModel Navigation
        {
            get
            {
                return _navigation;
            }
            private set
            {
                _navigation = value;
                RaisePropertyChanged(() => Navigation);
            }
        }

        /// <summary>
        /// The list is built only once, while Navigation is still null. BatteryInformation is added
        /// unconditionally and first, and the rest follow in a fixed order. NavigationViewModel
        /// selects the first listed item found in its combined set, so BatteryInformation starts
        /// selected. That first selection raises no page-navigation event because the previous
        /// selection is the NONE marker.
        /// </summary>
        private void SetupNavigation()
        {
            if (Navigation == null)
            {
                List<NavigationItemType> availableItems = new List<NavigationItemType>();

                availableItems.Add(NavigationItemType.BatteryInformation);

                // A feature appears only if it is both supported and enabled. A supported but
                // disabled feature gets no navigation entry.
                if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.AdvancedCharge))
                 && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.AdvancedCharge)))
                {
                    availableItems.Add(NavigationItemType.AdvancedCharge);
                }

                if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.PeakShift))
                 && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.PeakShift)))
                {
                    availableItems.Add(NavigationItemType.PeakShift);
                }

                if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.ThermalManagement))
                 && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.ThermalManagement)))
                {
                    availableItems.Add(NavigationItemType.ThermalManagement);
                }

                if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.BatteryExtender))
                 && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.BatteryExtender)))
                {
                    availableItems.Add(NavigationItemType.BatteryExtender);
                }

                if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.Alerts))
                 && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.Alerts)))
                {
                    availableItems.Add(NavigationItemType.Alerts);
                }

                Navigation = new NavigationViewModel(availableItems);
            }
        }

        #region Window Size/State Management

        /// <summary>
        /// The state is applied before the sizes so that the size setters see Normal and can save
        /// what they receive. When the saved state is Maximized, the saved width and height are not
        /// read, and the default 1060x610 stays.
        /// </summary>
        private void RestoreLastSavedWindowSettings()
        {
            switch (App.ReadSetting(REGVAL_WINDOW_STATE, DEFAULT_WINDOW_STATE))
            {
                case WindowState.Maximized:
                    WindowState = WindowState.Maximized;
                    break;
                case WindowState.Normal:
                    WindowState = WindowState.Normal;
                    WindowWidth = App.ReadSetting(REGVAL_WIDTH, DEFAULT_WINDOW_WIDTH);
                    WindowHeight = App.ReadSetting(REGVAL_HEIGHT, DEFAULT_WINDOW_HEIGHT);
                    break;
                // A saved Minimized state, or any unknown value, becomes Normal. The WindowState
                // setter then saves Normal back, so the window never reopens minimized. The sizes
                // stay at their defaults in this case.
                case WindowState.Minimized:
                default:
                    WindowState = WindowState.Normal;
                    break;
            }

            // Clamping goes through the setters. For example, a saved width of 500 is assigned
            // first but not saved, because 500 < 750. It is then raised to 750, which is saved
            // because the state is Normal and 750 >= MinWidth.
            if (WindowWidth < MinWidth) WindowWidth = MinWidth;
            if (WindowHeight < MinHeight) WindowHeight = MinHeight;
        }
        #endregion

        #region ViewModels and Initialization

        /// <summary>
        /// The instance is created on first access, and Initialize is not called here.
        /// InitializeViewModels calls it later, and only for features that pass its checks. The
        /// same lazy pattern backs every feature property below.
        /// </summary>
        public static BatteryInfoViewModel BatteryInfo
        {
            get
            {
                if (__batteryInfo == null)
                {
                    __batteryInfo = new BatteryInfoViewModel();
                }

                return __batteryInfo;
            }
        }

        public static AdvancedChargeViewModel AdvancedCharge
        {
            get
            {
                if (__advancedCharge == null)
                {
                    __advancedCharge = new AdvancedChargeViewModel();
                }

                return __advancedCharge;
            }
        }

        public static PeakShiftViewModel PeakShift
        {
            get
            {
                if (__peakShift == null)
                {
                    __peakShift = new PeakShiftViewModel();
                }

                return __peakShift;
            }
        }

        public static ThermalManagementViewModel ThermalManagement
        {
            get
            {
                if (__thermalManagement == null)
                {
                    __thermalManagement = new ThermalManagementViewModel();
                }

                return __thermalManagement;
            }
        }

        public static BatteryExtenderViewModel BatteryExtender
        {
            get
            {
                if (__batteryExtender == null)
                {
                    __batteryExtender = new BatteryExtenderViewModel();
                }

                return __batteryExtender;
            }
        }

        public static AlertsViewModel Alerts
        {
            get
            {
                if (__alerts == null)
                {
                    __alerts = new AlertsViewModel();
                }

                return __alerts;
            }
        }

        /// <summary>
        /// Initializes the underlying objects for all elements represented by the view models.
        /// This is done after the main window is loaded so that the application window appears
        /// responsive to the user.
        /// Note: this should *NOT* be called from within the view model constructors themselves or we
        /// lose the window responsiveness.
        /// </summary>
        public static void InitializeViewModels()
        {
            // Initialize BatteryInfo
            if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.BatteryInformation))
             && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.BatteryInformation)))
            {
                // BatteryInfo is initialized only when its feature is supported and enabled, even
                // though navigation always lists it.
                BatteryInfo.Initialize();
            }

            if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.AdvancedCharge))
             && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.AdvancedCharge)))
            {
                AdvancedCharge.Initialize();
            }

            // Initialize PeakShift
            if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.PeakShift))
             && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.PeakShift)))
            {
                PeakShift.Initialize();
            }

            // Initialize ThermalManagement
            if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.ThermalManagement))
             && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.ThermalManagement)))
            {
                ThermalManagement.Initialize();
            }

            // Initialize BatteryExtender
            if (MainProvider.IsFeatureSupported(PowerManagerFeatures.BatteryExtender))
            {
                // A supported but disabled extender is never initialized. Instead, an active
                // extender mode is switched off through the provider.
                if (MainProvider.IsFeatureEnabled(PowerManagerFeatures.BatteryExtender))
                {
                    BatteryExtender.Initialize();
                }
                else
                {
                    // disable battery extender feature, if it is in active state
                    try
                    {
                        BatteryExtenderProvider batteryExtenderProvider = MainProvider.GetBatteryExtenderProvider(false);
                        if (batteryExtenderProvider.IsActive)
                        {
                            batteryExtenderProvider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOff, false, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is reported and swallowed, so Alerts below is still
                        // initialized.
                        App.ProcessError(ex, "GUI-MVM8");
                    }
                }
            }

            if ((MainProvider.IsFeatureSupported(PowerManagerFeatures.Alerts))
             && (MainProvider.IsFeatureEnabled(PowerManagerFeatures.Alerts)))
            {
                Alerts.Initialize();
            }
        }
        #endregion

        /// <summary>
        /// The page key is mapped to a help jumpkey, and candidate files are probed in order. For
        /// culture "fr-CA" and jumpkey K, the order is help\fr-CA\K.html, then help\fr\K.html, then
        /// help\en\K.html, then help\en\index.html. A culture without a dash skips the two-letter
        /// step. Only the English folder has an index.html fallback.
        /// </summary>
        public static void LaunchHelpPage(string page)
        {
            // These are declared outside the try so the catch can attach them. helpDir is still
            // empty if the failure happens before a folder is chosen.
            string helpDir = string.Empty;
            string helpFile = string.Empty;
            string helpDirectory = string.Empty;
            try
            {
                string helpJumpkey = PageKeys.GetHelp(page);
                string culture = App.Language;
                string thisApp = App.ExeDirectory;

                // An empty App.Language falls back to the current thread's UI culture name.
                if (string.IsNullOrEmpty(culture))
                {
                    culture = Thread.CurrentThread.CurrentUICulture.Name;
                }

                if (Debugger.IsAttached)
                {
                    // Under a debugger, the base is three folders above the current directory, and
                    // the OEM or Torritix help folder is picked from App.IsOEM.
                    thisApp = Path.GetFullPath(@"..\..\..\");
                    if (App.IsOEM)
                    {
                        helpDirectory = @"help\OEM\";
                    }
                    else
                    {
                        helpDirectory = @"help\Torritix\";
                    }
                }
                else
                {
                    helpDirectory = @"help\";
                }

                // Search for the culture string with the locale first if relevant, go back to just the
                // 2-letter code if not found, go back to English if still not found
                helpDir = Path.Combine(thisApp, helpDirectory + culture);
                helpFile = Path.Combine(helpDir, helpJumpkey + ".html");
                if (!File.Exists(helpFile))
                {
                    if (culture.Contains("-"))
                    {
                        // remove the segment specifying language variations
                        culture = culture.Substring(0, 2);
                        helpDir = Path.Combine(thisApp, helpDirectory + culture);
                        helpFile = Path.Combine(helpDir, helpJumpkey + ".html");
                        if (!File.Exists(helpFile))
                        {
                            // still not found, go with English first instead of index
                            helpDir = Path.Combine(thisApp, helpDirectory + @"\en");
                            helpFile = Path.Combine(helpDir, helpJumpkey + ".html");
                            if (!File.Exists(helpFile))
                            {
                                helpFile = Path.Combine(helpDir, "index.html");
                            }
                        }
                    }
                    else
                    {
                        // Did not find file with 2-letter culture string, go back to English
                        helpDir = Path.Combine(thisApp, helpDirectory + @"\en");
                        helpFile = Path.Combine(helpDir, helpJumpkey + ".html");
                        if (!File.Exists(helpFile))
                        {
                            helpFile = Path.Combine(helpDir, "index.html");
                        }
                    }
                }

                ProcessStartInfo psHelp = new ProcessStartInfo(helpFile);
                // helpDir is the folder last chosen, which may be the English folder even when the
                // file came from an earlier probe.
                psHelp.WorkingDirectory = helpDir;

                Process.Start(psHelp);
            }
            catch (Exception er)
            {
                // The page and folder are attached to the exception before it is reported as
                // GUI-MVM4. The help page is simply not opened.
                er.Data.Add("Page", page);
                er.Data.Add("URL", helpDir);
                App.ProcessError(er, "GUI-MVM4");
            }
        }


        /// <summary>
        /// Gets the current application version as a formatted string
        /// </summary>
        public string Version
        {
            get
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("v {0}.{1}.{2}", v.Major, v.Minor, v.Build);
            }
        }

        /// <summary>
        /// Gets the minimum required width of the main window in pixels
        /// </summary>
        public double MinWidth
        {
            get
            {
                return MIN_WINDOW_WIDTH;
            }
        }

        /// <summary>
        /// Gets or sets the current window width in pixels
        /// </summary>
        public double WindowWidth
        {
            get
            {
                return _width;
            }
            set
            {
                // The value is always stored and announced, but it is saved only in Normal state
                // and at or above MinWidth. A width of 700, or any width while maximized, is not
                // persisted, so the last normal size survives.
                _width = value;
                RaisePropertyChanged(() => WindowWidth);

                if (WindowState == WindowState.Normal && value >= MinWidth)
                {

                    App.SaveSetting(REGVAL_WIDTH, value);
                }
            }
        }

        /// <summary>
        /// Gets the minimum required height of the main window in pixels
        /// </summary>
        public double MinHeight
        {
            get
            {
                return MIN_WINDOW_HEIGHT;
            }
        }

        /// <summary>
        /// Gets or set the current window height in pixels 
        /// </summary>
        public double WindowHeight
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                RaisePropertyChanged(() => WindowHeight);

                // Height follows the same save rule as width, with MinHeight 600 as the floor.
                if (WindowState == WindowState.Normal && value >= MinHeight)
                {
                    App.SaveSetting(REGVAL_HEIGHT, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Window state (Maximized or not).
        /// NOTE: the app is designed to prevent Minimization of the window.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                return _winState;
            }
            set
            {
                _winState = value;
                RaisePropertyChanged(() => WindowState);
                // Every state change is saved, including Minimized. RestoreLastSavedWindowSettings
                // turns a saved Minimized back into Normal.
                App.SaveSetting(REGVAL_WINDOW_STATE, value);
            }
        }

        #region Commands

        /// <summary>
        /// Gets the ICommand representing the help command
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCmd == null)
                {
                    // The command is created once and then reused. Passing null leaves it without
                    // an execute guard.
                    _helpCmd = new DelegateCommand(DoHelp, null);
                }
                return _helpCmd;
            }
        }

        private void DoHelp()
        {
            // The help page follows the current navigation selection. SelectedPage is empty when
            // the selection matches no known item.
            LaunchHelpPage(Navigation.SelectedPage);
        }

        /// <summary>
        /// Gets whether or not feedback is enabled
        /// </summary>
        public bool ShowFeedback
        {
            get
            {
                bool showLink = true;

                // The link is hidden for OEM builds or whenever the links provider marks it
                // invisible.
                if (!_linksProvider.IsProductFeedbackLinkVisible || App.IsOEM)
                    showLink = false;

                return showLink;
            }
        }

        /// <summary>
        /// Gets the ICommand representing the feedback link command
        /// </summary>
        public ICommand FeedbackCommand
        {
            get
            {
                if (_feedbackLinkCmd == null)
                {
                    _feedbackLinkCmd = new DelegateCommand(DoLaunchFeedback);
                }
                return _feedbackLinkCmd;
            }
        }

        private void DoLaunchFeedback()
        {
            // The URL is looked up once, using the integer resource localFeedbackLanguageId, and
            // cached. If the lookup fails, the error is reported and nothing is launched. The
            // cache stays empty, so the next click tries again.
            if (string.IsNullOrEmpty(_feedbackWebUrl))
            {
                try
                {
                    _feedbackWebUrl = _linksProvider.GetFeebackWebUrl(App.LoadResource<int>("localFeedbackLanguageId"));
                }
                catch (Exception er)
                {
                    App.ProcessError(er, "GUI-MVM6");
                    return;
                }
            }

            try
            {
                Process.Start(_feedbackWebUrl);
            }
            catch (Exception er)
            {
                // The URL is attached so the GUI-MVM7 report shows what failed to start. The
                // cached URL is kept for later clicks.
                er.Data.Add("URL", _feedbackWebUrl);
                App.ProcessError(er, "GUI-MVM7");
            }
        }

        #endregion

        #region Private Members

        private BatteryInfoProvider _batteryInfoProvider = null;
        private LinksProvider _linksProvider = null;

        private NavigationViewModel _navigation = null;

        /// <summary>
        /// These static fields back the lazy feature properties, so all MainViewModel instances
        /// share one instance per feature.
        /// </summary>
        private static BatteryInfoViewModel __batteryInfo = null;
        private static AdvancedChargeViewModel __advancedCharge = null;
        private static PeakShiftViewModel __peakShift = null;
        private static ThermalManagementViewModel __thermalManagement = null;
        private static BatteryExtenderViewModel __batteryExtender = null;
        private static AlertsViewModel __alerts = null;

        /// <summary>
        /// These fields start at the defaults. Only RestoreLastSavedWindowSettings or the view's
        /// bindings change them.
        /// </summary>
        private double _width = DEFAULT_WINDOW_WIDTH;
        private double _height = DEFAULT_WINDOW_HEIGHT;
        private WindowState _winState = WindowState.Normal;

        private DelegateCommand _helpCmd = null;
        private DelegateCommand _feedbackLinkCmd = null;
        /// <summary>
        /// The feedback URL is cached here after its first successful lookup. It stays null until
        /// then.
        /// </summary>
        private string _feedbackWebUrl = null;
        #endregion
    }
}
