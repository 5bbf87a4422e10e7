/*
 * Builds the WPF application's shared resources: the control library and global styles, then
 * layered localization dictionaries, then localized message-box defaults. On startup it shows a
 * splash image and the main window, and on exit it raises the static OnShutdown event. Static
 * helpers let any code show localized alerts, read and write user-interface settings in the
 * registry, and report errors. Error severity decides whether the user is alerted and whether the
 * app shuts down.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using Torritix.CommandPowerManager.GUI.Utility;

namespace Torritix.CommandPowerManager.GUI
{
    /// <summary>
    /// Represents the severity of application error
    /// </summary>
    public enum AppErrorType
    {
        /// <summary>
        /// Logged, and shown to the user only when the caller asks for an alert; the app keeps
        /// running.
        /// </summary>
        Error,
        /// <summary>
        /// Always alerted outside the debugger, after which the application shuts down.
        /// </summary>
        FatalError,
        /// <summary>
        /// ProcessError handles this exactly like FatalError.
        /// </summary>
        StartupFatalError
    }

    /// <summary>
    /// Power manager application
    /// </summary>
    public class App : Application
    {
        // Raised when the power manager window is shutting down
        public static EventHandler<EventArgs> OnShutdown;

        // Raised when page navigation is requested by process command line
        public static EventHandler<EventArgs<NavigationItemType>> OnPageNavigation;

        /// <summary>
        /// Localization runs after the base dictionaries are merged, so its string dictionaries sit
        /// later in the list. The message-box texts are read after it, so they get the localized
        /// values. FindResource throws when a key is absent, so these six keys must exist in some
        /// loaded dictionary.
        /// </summary>
        public App()
        {
            // Styled Window and Torritix-Controls resource dictionaries
            Resources = new ResourceDictionary { MergedDictionaries = { new ResourceDictionary { Source = new Uri("/Clarity;component/ResourceLibrary.xaml", UriKind.Relative) }, 
                new ResourceDictionary { Source = new Uri("/Resources/Styles/Global.xaml", UriKind.Relative) } } };

            SetupLocalization();
            Torritix_MessageBox.DefaultTitle = FindResource("localApplicationTitle") as string;
            Torritix_MessageBox.DefaultIcon = FindResource("productIcon") as ImageSource;
            Torritix_MessageBox.OkText = FindResource("localOKButton") as string;
            Torritix_MessageBox.CancelText= FindResource("localCancelButton") as string;
            Torritix_MessageBox.YesText= FindResource("localYesButton") as string;
            Torritix_MessageBox.NoText= FindResource("localNoButton") as string;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            
            // Show Splash Screen first
            SplashScreen splash = null;
            if(IsOEM == true)
            {                
                splash = new SplashScreen(@".\Resources\Images\OEM\splash.png");
            }
            else
            {
                splash = new SplashScreen(@".\Resources\Images\Torritix\splash.png");
            }
            if (splash != null)
                splash.Show(true);

            // Load ViewModels
            MainViewModel.InitializeViewModels();

            MainWindow window = new MainWindow();
            window.Show();
        }

        /// <summary>
        /// The handler is a public static field, so it may have no subscribers; the null check
        /// avoids invoking null.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            if (OnShutdown != null) OnShutdown(this, new EventArgs());
        }

        /// <summary>
        /// A minimized window stays minimized when it is only activated, so it is restored to
        /// Normal first.
        /// </summary>
        public void Activate()
        {
            if (this.MainWindow.WindowState == WindowState.Minimized) this.MainWindow.WindowState = WindowState.Normal;
            this.MainWindow.Activate();
        }

        /// <summary>
        /// Dictionaries are added from general to specific, and a later merged dictionary overrides
        /// earlier ones for the same key. For example, setting de-AT loads default, then de, then
        /// de-AT. With no setting and a UI culture of fr-FR, it loads default, fr, then fr-FR. With
        /// a setting of plain de, it loads default, then de, and skips the third step because there
        /// is no dash.
        /// </summary>
        private void SetupLocalization()
        {
            // Optional setting to look for external localization files
            bool usedExternalFile = ReadSetting<bool>(@"Localization\External", false);

            // Try loading default en-US
            TryLoadLocalization("default", usedExternalFile);

            // Prefer language setting from registry
            string settingLang = ReadSetting<string>(@"Localization\Language", string.Empty);
            if (string.IsNullOrEmpty(settingLang))
            {
                // Second source: a full HKLM path, so pathFullSpec is true and the path is not
                // placed under the user-interface root.
                settingLang = ReadSetting<string>(@"HKLM\Software\Torritix\CommandPowerManager\Language", string.Empty, true);
            }

            string resourceLang = string.Empty;
            // If language setting is empty then check for current-thread-culture
            if (string.IsNullOrEmpty(settingLang))
            {
                resourceLang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            // If setting found, check if format is IETF: e.g. en-US. Use non-IETF culture in UI: en
            else
            {
                resourceLang = settingLang;                
                // Only the part before the first dash is kept, so en-US becomes en.
                if (resourceLang.Contains("-"))
                    resourceLang = resourceLang.Split('-')[0];
            }
            
            // Load the valid two-letter ISO-lang first
            TryLoadLocalization(resourceLang, usedExternalFile);

            // Load localization for IETF tag, may override existing entries
            resourceLang = settingLang;
            if (string.IsNullOrEmpty(resourceLang))
                resourceLang = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            if (resourceLang.Contains("-"))
                TryLoadLocalization(resourceLang, usedExternalFile);

            // Default timestamp formatting
            Language = resourceLang;
        }

        /// <summary>
        /// Loads two dictionaries per name: the generic strings, then the brand-specific strings,
        /// which override them. Names are lower-cased, so en-US maps to en-us.xaml. With external
        /// files the URI is resolved against the exe's launch folder instead of the embedded
        /// resources. A missing or broken file throws while Source is set, and the empty catch
        /// skips that dictionary.
        /// </summary>
        private void TryLoadLocalization(string name, bool useExternalFiles = false)
        {
            // Load built-in resource locale
            string resourceUri = string.Format(@"/Resources/Strings/{0}.xaml", name.ToLower());
            try
            {
                Uri uri = new Uri(resourceUri, UriKind.Relative);
                if (useExternalFiles)
                    uri = new Uri(@"pack://siteoforigin:,,," + resourceUri, UriKind.Absolute);
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = uri } );                                
            }
            catch { }

            // Load OEM/CBD locale
            if (IsOEM == true)
            {
                resourceUri = string.Format(@"/Resources/Strings/OEM/{0}.xaml", name.ToLower());
            }
            else
            {
                resourceUri = string.Format(@"/Resources/Strings/Torritix/{0}.xaml", name.ToLower());
            }
            try
            {
                Uri uri = new Uri(resourceUri, UriKind.Relative);
                if(useExternalFiles)
                    uri = new Uri(@"pack://siteoforigin:,,," + resourceUri, UriKind.Absolute);
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = uri } );
            }
            catch { }
        }

        public static bool IsOEM
        {
            get { return true; }
        }
        public static string Language
        {
            get;
            private set;
        }
        public static string ExeName
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(ExePath); }
        }
        public static string ExePath
        {
            // Removing .vshost makes a host named MyApp.vshost.exe report MyApp.exe. Each read
            // opens the current-process object and disposes it.
            get { using (var process = System.Diagnostics.Process.GetCurrentProcess()) { return process.MainModule.FileName.Replace(".vshost", string.Empty); } }
        }
        public static string ExeDirectory
        {
            get { return Path.GetDirectoryName(ExePath); }
        }

        #region Error Handling
        /// <summary>
        /// The title is chosen to match the icon. Warning and Exclamation share a value, as do
        /// Error and Hand, and Information and Asterisk. Any other icon, such as Question or None,
        /// gets the warning title and is switched to the Exclamation icon.
        /// </summary>
        public static void ShowWindowAlertText(string text, MessageBoxImage msgBoxType = MessageBoxImage.Warning)
        {
            string txtType = string.Empty;

            switch (msgBoxType)
            {
                case MessageBoxImage.Error: txtType = Application.Current.TryFindResource("localError") as string; break;
                case MessageBoxImage.Information: txtType = Application.Current.TryFindResource("localInformation") as string; break;
                case MessageBoxImage.Warning: txtType = Application.Current.TryFindResource("localWarning") as string; break;
                default: txtType = Application.Current.TryFindResource("localWarning") as string; msgBoxType = MessageBoxImage.Exclamation; break;
            }

            Torritix_MessageBox.Show(txtType, text, MessageBoxButton.OK, msgBoxType, MessageBoxResult.None, false);
        }

        /// <summary>
        /// A missing key, or a resource that is not a string, shows nothing and raises no error.
        /// </summary>
        public static void ShowWindowAlert(string resourceKey, MessageBoxImage msgBoxType = MessageBoxImage.Warning)
        {
            string warningMessage = Application.Current.TryFindResource(resourceKey) as string;
            if (!string.IsNullOrEmpty(warningMessage))
            {
                ShowWindowAlertText(warningMessage, msgBoxType);
            }
        }

        /// <summary>
        /// Unlike ShowWindowAlert, a missing format resource throws, and a format string with more
        /// placeholders than values makes string.Format throw.
        /// </summary>
        public static void ShowWindowAlertFormat(string messageFormatResourceKey, MessageBoxImage type = MessageBoxImage.Warning, params object[] values)
        {
            string warningMessage = Application.Current.TryFindResource(messageFormatResourceKey) as string;
            if (string.IsNullOrEmpty(warningMessage))
            {
                throw new ArgumentException(string.Format("Message resource {0} not found", messageFormatResourceKey));
            }
            ShowWindowAlertText(string.Format(warningMessage, values), type);
        }

        /// <summary>
        /// Reads a user-interface setting from the registry
        /// Returns the default value if the settings is not found
        /// </summary>
        public static T ReadSetting<T>(string valuePath, T defval, bool pathFullSpec = false) 
        {
            object value = defval;
            string userinterfacePath = valuePath;

            Torritix.CommandPowerManager.Utilities.SystemRegistry reg = new Utilities.SystemRegistry();
            if (!pathFullSpec)
            {
                userinterfacePath = string.Format(Torritix.CommandPowerManager.Common.RegistryPath.UserInterface.ValueFromRootFormat, valuePath);
            }

            // A null default lets a missing value be told apart, and then defval is returned
            // without any conversion.
            object regval = reg.GetRegValue(userinterfacePath, null);
            if (regval == null) return defval;

            // A failed conversion returns defval instead of throwing. For bool, a DWORD 0 or 1
            // becomes false or true, and the string True parses, but the string 1 throws
            // FormatException and yields defval.
            if (typeof(T) == typeof(string)) value = regval.ToString();
            else if (typeof(T) == typeof(bool))
            {
                try { value = Convert.ToBoolean(regval); }
                catch { return defval; }
            }
            else if (typeof(T) == typeof(int))
            {
                try { value = Convert.ToInt32(regval); }
                catch { return defval; }
            }
            else if (typeof(T) == typeof(double))
            {
                try { value = Convert.ToDouble(regval); }
                catch { return defval; }
            }
            else if (typeof(T).BaseType == typeof(Enum))
            {
                // Accepts a member name or a numeric string and is case-sensitive, so a wrong-case
                // name falls back to defval.
                try { value = Enum.Parse(typeof(T), regval.ToString()); }
                catch { return defval; }
            }
            else if (typeof(T) == typeof(object))
            {
                value = regval;
            }
            else 
            {
                // Types not listed above, such as long or DateTime, throw instead of returning the
                // default.
                throw new NotImplementedException(string.Format("Data type currently {0} not supported", typeof(T)));
            }
            return (T) value;
        }

        public static void SaveSetting<T>(string name, T value)
        {
            Torritix.CommandPowerManager.Utilities.SystemRegistry reg = new Utilities.SystemRegistry();
            string cpmPath = string.Format(Torritix.CommandPowerManager.Common.RegistryPath.UserInterface.ValueFromRootFormat, name);

            if(typeof(T) == typeof(string) || typeof(T) == typeof(double))
                reg.SetRegValue(cpmPath, value.ToString(), Microsoft.Win32.RegistryValueKind.String);
            else if(typeof(T) == typeof(int))
                reg.SetRegValue(cpmPath, value, Microsoft.Win32.RegistryValueKind.DWord);
            else
                reg.SetRegValue(cpmPath, value, Microsoft.Win32.RegistryValueKind.Unknown);
        }

        /// <summary>
        /// Processes error caught at UI and processes the required action
        /// </summary>
        /// <param name="error">Exception caught</param>
        /// <param name="location">Name of the method where the error was caught</param>
        public static void ProcessError(Exception error, string location)
        {
            // The short overloads all pass showUserAlert as true.
            ProcessError(AppErrorType.Error, error, location, true);
        }

        public static void ProcessError(AppErrorType type, string location)
        {
            // The exception is null here, so logging and the debugger message must cope with a
            // null error.
            ProcessError(type, null, location, true);
        }

        public static void ProcessError(AppErrorType type, Exception error, string location)
        {
            ProcessError(type, error, location, true);
        }

        /// <summary>
        /// Processes error caught at UI and processes the required action
        /// </summary>
        /// <param name="appErrorType">Severity of the error</param>
        /// <param name="error">Exception caught</param>
        /// <param name="appLocation">Name of the method where the error was caught</param>
        /// <param name="showUserAlert">Whether to alert the user about a non-fatal error</param>
        public static void ProcessError(AppErrorType appErrorType, Exception error, string appLocation, bool showUserAlert)
        {
            string logMessage;

            // Show error in dev environment
            if (System.Diagnostics.Debugger.IsAttached)
            {
                logMessage = (appErrorType == AppErrorType.Error) ? "localApplicationActionError" : "localFatalApplicationError";
                Torritix.CommandPowerManager.Utilities.Logger.TryWriteLog(logMessage, error, appLocation, System.Diagnostics.EventLogEntryType.Error);
                ShowWindowAlertText(string.Format("{0} at {1}:\n {2}", error?.GetType(), appLocation, error?.Message));
                return;
            }

            logMessage = (appErrorType == AppErrorType.Error) ? "localApplicationActionError" : "localFatalApplicationError";
            Torritix.CommandPowerManager.Utilities.Logger.TryWriteLog(logMessage, error, appLocation, System.Diagnostics.EventLogEntryType.Error);
            // The log resource key doubles as the alert text key. Fatal severities always alert,
            // and if the key is missing ShowWindowAlert shows nothing.
            if (showUserAlert || appErrorType != AppErrorType.Error)
            {
                ShowWindowAlert(logMessage);
            }

            // Shut down on fatal errors
            if (appErrorType == AppErrorType.FatalError || appErrorType == AppErrorType.StartupFatalError)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the key is missing or the resource is not a T.
        /// </summary>
        public static T TryLoadResource<T>(string resourceId) where T: class
        {
            return Current.TryFindResource(resourceId) as T;
        }

        public static T LoadResource<T>(string resourceId)
        {
            // Throws when the key is missing, and throws InvalidCastException when the resource is
            // not a T.
            return (T) Current.FindResource(resourceId);
        }
    }
}
