/*
 * Entry point for the GUI executable. With no arguments it checks that the user is not a guest and
 * that the hardware supports the power manager, then hands control to the single-instance host,
 * which runs the WPF App and reactivates it on later launches. With one argument it does one setup
 * action and exits: it registers or removes two control-panel entries and a battery-menu context
 * slot under HKLM, or it opens the battery-ordering URL. Registration and removal both pass an
 * Administrators role demand first, and both use DetermineLinkKey to pick the numbered registry
 * slot.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.VisualBasic.ApplicationServices;
using Torritix.CommandPowerManager.Utilities;
using Torritix.CommandPowerManager.Objects;
using Microsoft.Win32;

namespace Torritix.CommandPowerManager.GUI
{
    /// <summary>
    /// Hosts the WPF App inside the Visual Basic application model, which supplies single-instance
    /// detection and the next-instance callback.
    /// </summary>
    public sealed class RunExe : WindowsFormsApplicationBase
    {
        /// <summary>
        /// Created in the constructor and shared by OnStartup, which runs it, and
        /// OnStartupNextInstance, which reactivates it.
        /// </summary>
        private App _application;
        public RunExe()
        {
            _application = new App();
            // With this set, a second launch passes its command line to the running process and
            // raises OnStartupNextInstance there, and the second process ends.
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            // Run blocks on the WPF message loop until the App shuts down. Returning false
            // afterwards tells the base class not to go on to its own Windows Forms startup.
            _application.Run();
            return false;
        }

        /// <summary>
        /// Runs in the first instance each time the user starts the exe again while it is already
        /// open.
        /// </summary>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            _application.Activate();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // No arguments means a normal interactive launch, and exactly one argument selects a
            // setup action. Any other count matches neither branch, so Main returns without doing
            // anything.
            if (args.Length == 0)
            {
                RunExe runExe = new RunExe();

                bool appActivate = false;
                
                try
                {
                    #region Validation
                    // Guest accounts are turned away before the hardware is queried.
                    if (WindowsIdentity.GetCurrent().IsGuest)
                    {
                        App.ShowWindowAlert("localInsufficientPrivilegesApplicationError", MessageBoxImage.Exclamation);
                    }
                    else if (MainProvider.IsFeatureSupported(PowerManagerFeatures.PowerManager))
                    {
                        appActivate = true;
                    }
                    else
                    {
                        App.ShowWindowAlert("localMsgNotSupported", MessageBoxImage.Exclamation);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // An exception from the checks leaves appActivate false, so the error is
                    // reported and the GUI never starts.
                    App.ProcessError(AppErrorType.StartupFatalError, ex, "GUI-RE3");
                }

                if (appActivate == true)
                {
                    // Goes through OnStartup in the first instance, or hands over to the already
                    // running instance if there is one.
                    runExe.Run(args);
                }
            }
            else if (args.Length == 1)
            {
                // Without the WindowsPrincipal policy the thread principal is not the Windows
                // user, and the PrincipalPermission demands in SelfRegister and SelfUnregister
                // could not check the Administrators role.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                // Constructing the App sets Application.Current, which the TryFindResource lookups
                // in SelfRegister and SelfUnregister read.
                new App();
                
                // Switches are compared lower-cased, so /U and -u behave alike.
                if (args[0].ToLower().Equals("/u") || args[0].ToLower().Equals("-u"))
                {
                    try
                    {
                        SelfUnregister();
                    }
                    catch (System.Security.SecurityException)
                    {
                        // The SecurityException comes from the role demand at the top of
                        // SelfUnregister. Failures after that demand are caught and logged inside
                        // the method and never reach this point.
                        App.ShowWindowAlert("localErrMsgAdminRequired", MessageBoxImage.Error);
                    }
                    catch (Exception)
                    {
                        App.ShowWindowAlert("localErrMsgUnknownError", MessageBoxImage.Error);
                    }
                }
                else if (args[0].ToLower().Equals("/r") || args[0].ToLower().Equals("-r"))
                {
                    try
                    {
                        SelfRegister();
                    }
                    catch (System.Security.SecurityException)
                    {
                        App.ShowWindowAlert("localErrMsgAdminRequired", MessageBoxImage.Error);
                    }
                    catch (Exception)
                    {
                        App.ShowWindowAlert("localErrMsgUnknownError", MessageBoxImage.Error);
                    }
                }
                else if (args[0].ToLower().Equals("/order") || args[0].ToLower().Equals("-order"))
                {
                    try
                    {
                        if (MainProvider.IsFeatureSupported(PowerManagerFeatures.PowerManager))
                        {
                            LinksProvider provider = MainProvider.GetLinksProvider();

                            if (!string.IsNullOrEmpty(provider.OrderBatteryUrl))
                            {
                                // Process.Start with a URL lets the shell open it in the default
                                // browser. An empty URL is skipped without any message.
                                System.Diagnostics.Process.Start(provider.OrderBatteryUrl);
                            }
                        }
                        else
                        {
                            App.ShowWindowAlert("localMsgNotSupported", MessageBoxImage.Exclamation);
                        }
                    }
                    catch
                    {
                        // Any failure ends in the generic error alert, whether the feature check
                        // throws or the browser launch fails.
                        App.ShowWindowAlert("localErrMsgUnknownError", MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Demands the Administrators role and ensures the event source exists. It then writes two
        /// control-panel entries and fills a battery-menu slot with the exe path, icon and name.
        /// </summary>
        private static void SelfRegister()
        {
            #region Validation
            // The Administrators group is looked up by its well-known SID and translated to an
            // account name, so the role check works in any Windows language. Demand throws
            // SecurityException for non-members, and because it sits outside the try, that
            // exception propagates to Main.
            SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            NTAccount administratorsAccount = (NTAccount)identifier.Translate(typeof(NTAccount));
            PrincipalPermission principalPermission = new PrincipalPermission(null, administratorsAccount.Value);
            principalPermission.Demand();
            #endregion

            // From here on every exception is caught and only logged, including the no-free-slot
            // case. Main therefore shows no alert for these failures.
            try
            {
                if (!EventLog.SourceExists(App.ExeName))
                {
                    EventLog.CreateEventSource(App.ExeName, "Application");
                }
                // %ProgramFiles% is left unexpanded. It only resolves because the registry values
                // built from it are written as ExpandString.
                string resPath = System.IO.Path.Combine(
                    "%ProgramFiles%\\Torritix\\CommandPowerManager\\",
                    "OsResources.dll");
                CtrlPanelSetupInfo ctrlInfo1 = new CtrlPanelSetupInfo()
                {
                    Guid = "{80646CC0-651E-4EBD-BCDA-1A8E6CC4926A}",
                    CanonicalName = "Torritix.CommandPowerManager",
                    AppletName = "BranoNor",
                    ShellCommandPath = App.ExePath,
                    ResourceDllPath = System.IO.Path.Combine(
                    "%ProgramFiles%\\Torritix\\CommandPowerManager\\",
                    "OsResources.dll"),
                    IconResource = "111",
                    LocalizedNameResource = "102",        // localized string name entry for applet name
                    InfoTipResource = "103",              // localized string name entry for control panel button hover info tip
                    TasksFileUrlResource = "800"
                };
                ctrlInfo1.Category.Add(CtrlPanelCategories.System);

                // Runs the same exe with -order, which Main routes to the battery-ordering page.
                // The path is quoted so that spaces in it survive.
                CtrlPanelSetupInfo ctrlInfo2 = new CtrlPanelSetupInfo()
                {
                    Guid = "{C0169ED4-7ABC-4007-86DB-F614893B8255}",
                    CanonicalName = "Torritix.CommandPowerManager.BatteryReplacement",
                    ShellCommandPath = "\"" + App.ExePath + "\" -" + "order"
                };
                
                CtrlPanel.SetupEntry(ctrlInfo1);

                CtrlPanel.SetupEntry(ctrlInfo2);

                SystemRegistry reg = new SystemRegistry();
                bool bSuccess = false;
                
                // Returns the slot that already holds this exe if there is one, otherwise the
                // lowest-numbered free slot, otherwise an empty string.
                string regLinkKey = DetermineLinkKey(true);

                if (!string.IsNullOrEmpty(regLinkKey))
                {
                    if (!reg.RegKeyExists(regLinkKey))
                    {
                        reg.CreateRegKey(regLinkKey);
                    }

                    reg.SetRegValue(regLinkKey, "Application", App.ExePath, RegistryValueKind.ExpandString);
                    // IconID and ItemName use the indirect-string form @file,-id. They point at
                    // the same resource ids as ctrlInfo1's IconResource and LocalizedNameResource.
                    reg.SetRegValue(regLinkKey, "IconID", "@" + resPath + ",-" + "111", RegistryValueKind.ExpandString);
                    reg.SetRegValue(regLinkKey, "ItemName", "@" + resPath + ",-" + "102", RegistryValueKind.ExpandString);

                    bSuccess = true;
                }

                if (bSuccess)
                {
                    Logger.TryWriteLog("localMsgInstallSucceeded", EventLogEntryType.Information);
                }
                else
                {
                    // Reached only when all six slots are held by other applications. The
                    // localized message falls back to English text when the resource is missing,
                    // and the thrown exception is caught just below.
                    string noSlotsErrorDoc = System.Windows.Application.Current.TryFindResource("localErrMsgNoLinkSlotsAvailable") as string;
                    string noSlotsError = string.IsNullOrEmpty(noSlotsErrorDoc) ? "No available power link slots found." : noSlotsErrorDoc;
                    throw new Exception(noSlotsError);
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLog("localErrMsgInstallFailed", ex, "GUI-RE1", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Reverses SelfRegister under the same Administrators demand. It deletes both
        /// control-panel entries by the GUIDs used there, empties this exe's battery-menu slot, and
        /// finally removes the event source.
        /// </summary>
        private static void SelfUnregister()
        {
            #region Validation
            SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            NTAccount administratorsAccount = (NTAccount)identifier.Translate(typeof(NTAccount));
            PrincipalPermission principalPermission = new PrincipalPermission(null, administratorsAccount.Value);
            principalPermission.Demand();
            #endregion

            try
            {
                // The event source is ensured here as well, so it exists for the TryWriteLog calls
                // below before it is deleted at the end.
                if (!EventLog.SourceExists(App.ExeName))
                {
                    EventLog.CreateEventSource(App.ExeName, "Application");
                }

                CtrlPanel.RemoveEntry("{80646CC0-651E-4EBD-BCDA-1A8E6CC4926A}");
                CtrlPanel.RemoveEntry("{C0169ED4-7ABC-4007-86DB-F614893B8255}");

                bool bSuccess = false;
                SystemRegistry reg = new SystemRegistry();
                string regLinkKey = DetermineLinkKey();

                if (!string.IsNullOrEmpty(regLinkKey))
                {
                    // The slot key is kept and only its values are blanked. An empty Application
                    // value is what DetermineLinkKey(true) treats as a free slot.
                    reg.SetRegValue(regLinkKey, "Application", string.Empty, RegistryValueKind.ExpandString);
                    reg.SetRegValue(regLinkKey, "IconID", string.Empty, RegistryValueKind.ExpandString);
                    reg.SetRegValue(regLinkKey, "ItemName", string.Empty, RegistryValueKind.ExpandString);

                    bSuccess = true;
                }

                if (bSuccess)
                {
                    Logger.TryWriteLog("localMsgUninstallSucceeded", EventLogEntryType.Information);
                }
                else
                {
                    // Reached when no slot names this exe, for example when it was never
                    // registered.
                    string noSlotsErrorDoc = System.Windows.Application.Current.TryFindResource("localErrMsgNoLinkSlotsFound") as string;
                    string noSlotsError = string.IsNullOrEmpty(noSlotsErrorDoc) ? "No power link slots found to remove." : noSlotsErrorDoc;
                    throw new Exception(noSlotsError);
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLog("localErrMsgUninstallFailed", ex, "GUI-RE2", EventLogEntryType.Error);
            }

            // clean up event source last because this may fail
            try
            {
                // Errors are swallowed, so a failed deletion never reaches Main's generic error
                // alert after the entries are already removed.
                EventLog.DeleteEventSource(App.ExeName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scans slots 6 down to 1 under the BattMeter context-menu key. A slot whose Application
        /// value contains App.ExeName wins at once and stops the scan. With forCreate, each missing
        /// key or empty Application value overwrites the remembered candidate as the scan passes
        /// it, so the lowest-numbered free slot survives. Example: 6 missing, 5 and 4 used by
        /// others, 3 empty, 2 and 1 used by others gives ...\3. Without forCreate only a matching
        /// slot is returned, otherwise an empty string.
        /// </summary>
        private static string DetermineLinkKey(bool forCreate = false)
        {
            string regKey = string.Empty;
            SystemRegistry reg = new SystemRegistry();

            const string regProviderID = "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Applets\\SysTray\\BattMeter\\ContextMenu\\";

            for (int i = 6; i > 0; i--)
            {
                string regLinkKey = regProviderID + i.ToString();

                if (!reg.RegKeyExists(regLinkKey) && forCreate == true)
                {
                    regKey = regLinkKey;
                }
                else
                {
                    string currentLinkPath = reg.GetRegValue(regLinkKey, "Application", string.Empty) as string;

                    if ((!string.IsNullOrEmpty(currentLinkPath)) || forCreate)
                    {
                        if (string.IsNullOrEmpty(currentLinkPath) && forCreate == true)
                        {
                            regKey = regLinkKey;
                        }
                        else if (!string.IsNullOrEmpty(currentLinkPath) && currentLinkPath.Contains(App.ExeName))
                        {
                            regKey = regLinkKey;
                            break;
                        }
                    }
                }
            }

            return regKey;
        }
    }
}
