/*
 * WPF application object that builds its resources from merged dictionaries, runs one command word
 * at startup, and decides whether to stay running. The constructor merges the shared style
 * dictionaries, then the localized string dictionaries chosen from registry settings or the UI
 * culture. These load from general to specific, so later ones win on duplicate keys. OnStartup
 * passes the argument to Commands, which looks up strings in these resources, and shuts down
 * unless a notice popup may be open. The static resource helpers go through Application.Current,
 * so they work only once an App exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Torritix.CommandPowerManager.Common;

namespace Torritix.CommandPowerManager.BatteryExtender.Util
{
    public class App : Application
    {
        #region Fields

        /// <summary>
        /// Raised from OnExit, with this App as sender, when a subscriber is attached.
        /// </summary>
        public static EventHandler<EventArgs> OnShutdown;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Always false, so TryLoadResources always takes the Torritix folder and never the OEM
        /// one.
        /// </summary>
        public static bool IsOEM
        {
            get
            {
                return false;
            }
        }

        #region Application overrides

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            //
            // handle the command line argument
            //
            var input = e.Args[0];

            if (string.IsNullOrEmpty(input))
            {
                Shutdown();
                return;
            }

            // Errors from Process, such as a failed taskbar lookup while placing a popup, are
            // swallowed so that the shutdown decision below still runs.
            try
            {
                var parser = new Commands();
                parser.Process(input, this);
            }
            catch (Exception)
            {
                // might deal with something in the future
            }

            // this is more for completion, as Process will choose not to run the below commands if they don't remain in the pre-pro processing
            // having this here simplifies the BE UI logic in regards to needing to look for the SERVICE_BE_* file
            switch (input.ToLowerInvariant())
            {
                // Only a notice whose popup is open keeps the app alive; a popup that failed before
                // it was shown would never close. Every other command ends here, including the
                // switch commands once they have run.
                case "servicebeison" when Windows.Count > 0 && Windows[0].Visibility == Visibility.Visible:
                case "servicebeisoff" when Windows.Count > 0 && Windows[0].Visibility == Visibility.Visible:
                    break;
                default:
                    Shutdown();
                    break;
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            if (OnShutdown != null)
            {
                OnShutdown(this, new EventArgs());
            }
        }

        #endregion Application overrides

        #region Constructors

        public App(string input)
        {
            // Order matters: a dictionary merged later wins on a duplicate key, so string files
            // loaded by SetupLocalization can override the shared style libraries.
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Clarity;component/ResourceLibrary.xaml", UriKind.Relative) });
            Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/Styles/Default.xaml", UriKind.Relative) });

            SetupLocalization();
        }

        // test to try and solve the localization problem with the task tray prompts
        private void SetupLocalization()
        {
            // Read once and passed to every load, so all string files come from the same source.
            var useExternal = RegistryPath.ReadValue(RegistryPath.UserInterface.ExternalStringResources, false);

            // load default first so it can be over-ridden by Localization and Region Codes
            TryLoadResources("default", useExternal);

            // check language settings (as literally set in the registry)
            var registryLanguage = RegistryPath.ReadValue(RegistryPath.UserInterface.Language, string.Empty);
            // Falls back to a fixed HKLM value when the language setting read above is empty.
            if (string.IsNullOrEmpty(registryLanguage))
            {
                // secondary check language settings (before service language setting was added)
                registryLanguage = RegistryPath.ReadValue("HKLM\\Software\\Torritix\\CommandPowerManager\\Language", string.Empty);
            }

            // check language settings (regional - but limited ISO as provided by Windows)
            var language = string.Empty;
            // Example: a setting of "fr-CA" gives "fr" here, while an empty setting with UI
            // culture en-US gives "en".
            if (string.IsNullOrEmpty(registryLanguage))
            {
                language = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            else
            {
                // make sure to tease out regional localization string values
                language = registryLanguage;
                if (language.Contains("-"))
                {
                    language = language.Split('-')[0];
                }
            }
            // Loaded after default, so its keys override the default ones.
            TryLoadResources(language, useExternal);

            // check regional settings (for specific country specialized string file overlays)
            language = registryLanguage;
            // The full tag is reused for a country overlay: "fr-CA" loads fr-ca after fr, while a
            // plain "de" has no dash and loads nothing more.
            if (string.IsNullOrEmpty(language))
            {
                language = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            }
            if (language.Contains("-"))
            {
                TryLoadResources(language, useExternal);
            }
        }

        #endregion Constructors

        #region PackUri Resolution

        /// <summary>
        /// Each name loads two dictionaries, /Resources/Strings/{name}.xaml and then the Torritix
        /// or OEM flavour, with the second overriding the first. The name is lowercased, so "fr-CA"
        /// maps to fr-ca.xaml.
        /// </summary>
        private void TryLoadResources(string name, bool useExternalFiles = false)
        {
            var source = string.Format("/Resources/Strings/{0}.xaml", name.ToLower());
            try
            {
                var searchUri = new Uri(source, UriKind.Relative);
                if (useExternalFiles)
                {
                    // siteoforigin resolves the same path against the application's site of origin
                    // instead of the resources built into the assembly.
                    searchUri = new Uri("pack://siteoforigin:,,," + source, UriKind.Absolute);
                }
                // Setting Source loads the file at once; a missing or broken file throws, is
                // skipped by the empty catch, and leaves earlier dictionaries in effect.
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = searchUri });
            }
            catch { }// fail silently

            // note that this setting is defined in the member code since it is intended to be separated in terms of files containing various strings flavors
            if (IsOEM)
            {
                source = string.Format("/Resources/Strings/OEM/{0}.xaml", name.ToLower());
            }
            else
            {
                source = string.Format("/Resources/Strings/Torritix/{0}.xaml", name.ToLower());
            }
            try
            {
                var searchUri = new Uri(source, UriKind.Relative);
                if (useExternalFiles)
                {
                    searchUri = new Uri("pack://siteoforigin:,,," + source, UriKind.Absolute);
                }
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = searchUri });
            }
            catch { }// fail silently
        }

        /// <summary>
        /// Attempts to load a resource out of the resources stream.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public static T TryLoadResource<T>(string resourceId) where T : class
        {
            // Returns null when the key is missing or its value is not a T.
            return Application.Current.TryFindResource(resourceId) as T;
        }

        /// <summary>
        /// Loads a resource out of the resources stream - throws if the resource cannot be loaded.
        /// </summary>
        public static T LoadResource<T>(string resourceId)
        {
            // FindResource throws for a missing key, and the cast throws for a value of another
            // type.
            return (T)Application.Current.FindResource(resourceId);
        }

        /// <summary>
        /// Load a stream from an embedded resource.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static System.IO.Stream GetResource(string name)
        {
            // Names are matched exactly and with case; an unknown name gives null instead of an
            // exception.
            var names = new List<string>(Assembly.GetExecutingAssembly().GetManifestResourceNames());

            if (names.Contains(name))
            {
                return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            }
            return null;
        }

        #endregion PackUri Resolution

        #endregion Methods
    }
}
