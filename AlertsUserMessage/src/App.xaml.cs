/*
 * Builds the application's resource dictionaries. The constructor merges a shared control library
 * and the default style sheet, then layers localized string dictionaries chosen from registry
 * settings or the UI culture. Each layer is added after the one before it, and WPF searches merged
 * dictionaries from the last one added back to the first. So a regional file overrides its
 * language file, which in turn overrides the default file.
 */
using System;
using System.Windows;

namespace Torritix.CommandPowerManager.Alerts.UserMessage
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public static bool IsOEM { get { return true; } }
		public App() : base()
		{
			Resources = new ResourceDictionary();
			Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Clarity;component/ResourceLibrary.xaml", UriKind.Relative) });
			Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/Styles/Default.xaml", UriKind.Relative) });

			SetupLocalization();
		}

		private void SetupLocalization()
		{
			// When this registry flag is set, string files are read from the folder beside the
			// executable through siteoforigin instead of from the assembly.
			bool useExternalResources = Common.RegistryPath.ReadValue<bool>(Common.RegistryPath.UserInterface.ExternalStringResources, false);

			TryLoadResources("default", useExternalResources);
			// The user-interface language setting wins. The fixed HKLM value is read only when
			// that setting is empty, and the thread UI culture is used only when both are empty.
			string registryLanguage = Common.RegistryPath.ReadValue<string>(Common.RegistryPath.UserInterface.Language, string.Empty);
			if (string.IsNullOrEmpty(registryLanguage))
			{ registryLanguage = Common.RegistryPath.ReadValue<string>("HKLM\\Software\\Torritix\\CommandPowerManager\\Language", string.Empty); }

			string language = string.Empty;
			if (string.IsNullOrEmpty(registryLanguage))
			{ language = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName; }
			else
			{
				language = registryLanguage;
				if (language.Contains("-"))
				{ language = language.Split('-')[0]; }
			}

			TryLoadResources(language, useExternalResources);

			language = registryLanguage;
			if (string.IsNullOrEmpty(language))
			{ language = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag; }
			// For example, "de-DE" loads default.xaml, then de.xaml, then de-de.xaml; a tag
			// without a hyphen adds no third layer.
			if (language.Contains("-"))
			{ TryLoadResources(language, useExternalResources); }
		}

		private void TryLoadResources(string name, bool useExternalFiles = false)
		{
			string uriPath = string.Format("/Resources/Strings/{0}.xaml", name.ToLower());
			try
			{
				var resourceUri = new Uri(uriPath, UriKind.Relative);
				if (useExternalFiles)
				{ resourceUri = new Uri("pack://siteoforigin:,,," + uriPath, UriKind.Absolute); }
				Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = resourceUri });
			}
			catch { }
			// A failed load is swallowed, so a missing file just leaves that layer out. Because
			// IsOEM returns true, the second file for each name comes from the OEM folder.
			if (App.IsOEM)
			{ uriPath = string.Format("/Resources/Strings/OEM/{0}.xaml", name.ToLower()); }
			else { uriPath = string.Format("/Resources/Strings/Torritix/{0}.xaml", name.ToLower()); }
			try
			{
				var resourceUri = new Uri(uriPath, UriKind.Relative);
				if (useExternalFiles)
				{ resourceUri = new Uri("pack://siteoforigin:,,," + uriPath, UriKind.Absolute); }
				Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = resourceUri });
			}
			catch { }
		}
	}
}
