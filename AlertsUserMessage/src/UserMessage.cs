/*
 * Turns one decoded message, an array of 16-bit words, into a localized alert dialog. Process
 * reads the category word and hands the array to a handler. The handler reads the cause and remedy
 * words as flag sets and keeps only alert types the provider reports as on. It builds the text
 * from string resources on the App, mostly under "local" plus an enum name. ProcessAlert then
 * shows the AlertBox and, if the do-not-show-again box was ticked, switches the alert off through
 * the provider. A step that yields no type or an empty text ends the run with no dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Torritix.CommandPowerManager.Alerts.UserMessage.Controls;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.Alerts.UserMessage
{
    /// <summary>
    /// Holds the App only to look up string resources, and the alerts provider to read and change
    /// per-alert settings; neither field is replaced after construction.
    /// </summary>
    public class UserMessage
    {
        private App _app;
        private AlertsProvider _provider;

        public UserMessage(App app)
        {
            _app = app;
            // The provider is fetched once here and used for every IsAlertOn, IsAlertReadOnly and
            // SetAlertUserSetting call on this instance.
            _provider = MainProvider.GetAlertsProvider();
        }

        /// <summary>
        /// The array must be long enough for every index the chosen handler reads; a shorter array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void Process(ushort[] data)
        {
            // A category word with no matching UserMessageCategory member ends processing
            // silently. The category is read at UserMessageDataLayout.Category for every array,
            // including those decoded with the USB-C and fan-failure sizes.
            if (!Enum.IsDefined(typeof(UserMessageCategory), data[UserMessageDataLayout.Category]))
            {
                return;
            }
            UserMessageCategory category = (UserMessageCategory)data[UserMessageDataLayout.Category];

            // A defined category with no case below falls out of the switch and shows nothing.
            switch (category)
            {
                // Notebook and dock adapters share one handler; the category is passed on only to
                // choose the device word in the text.
                case UserMessageCategory.NotebookAdapter:
                case UserMessageCategory.DockAdapter:
                    this.ProcessSingleAdapterMessage(category, data);
                    break;

                case UserMessageCategory.DualAdapter:
                    this.ProcessDualAdapterMessage(data);
                    break;

                // The three battery categories share one handler; the category only changes the
                // text shown for an unknown battery.
                case UserMessageCategory.NotebookBattery:
                case UserMessageCategory.SliceBattery:
                case UserMessageCategory.DualBattery:
                    this.ProcessBatteryMessage(category, data);
                    break;

                case UserMessageCategory.Dock:
                    this.ProcessDockMessage(data);
                    break;

                case UserMessageCategory.UsbCtypeStatus:
                    this.ProcessUsbCtypeMessage(data);
                    break;

                case UserMessageCategory.FanFailure:
                    this.ProcessFanFailureMessage(data);
                    break;

                case UserMessageCategory.DockPower:
                    this.ProcessDockPowerMessage(data);
                    break;

                case UserMessageCategory.WirelessCharging:
                    this.ProcessWirelessChargingMessage(data);
                    break;
            }
        }

        /// <summary>
        /// Builds the key from "local" and the enum value's name, so AdapterCause.UndersizeAdapter
        /// looks up "localUndersizeAdapter". A missing key, a non-string resource or an empty
        /// string all give string.Empty, never null, and callers treat that as no text.
        /// </summary>
        private string FindStringResource(Enum name)
        {
            string str = string.Empty;
            string s = _app.TryFindResource(string.Format("local{0}", name)) as string;
            if (!string.IsNullOrEmpty(s))
            {
                str = s;
            }

            return str;
        }

        /// <summary>
        /// Same lookup as above but with the full key given. It is used for strings with no
        /// matching enum member, such as the combined below-minimum text.
        /// </summary>
        private string FindStringResource(string name)
        {
            string str = string.Empty;
            string s = _app.TryFindResource(name) as string;
            if (!string.IsNullOrEmpty(s))
            {
                str = s;
            }

            return str;
        }

        /// <summary>
        /// Looks up "localUrl" plus the enum name and returns string.Empty when the entry is
        /// missing. Callers that match none of their cases pass null instead.
        /// </summary>
        private string FindUrlResource(Enum name)
        {
            string str = string.Empty;
            string s = _app.TryFindResource(string.Format("localUrl{0}", name)) as string;
            if (!string.IsNullOrEmpty(s))
            {
                str = s;
            }

            return str;
        }

        /// <summary>
        /// Supplies the device word placed into {0} of the adapter texts. Notebook categories give
        /// "localSystem", dock categories "localDockingStation", and all others "localUnknown".
        /// Callers pass only NotebookAdapter or DockAdapter.
        /// </summary>
        private string CategoryToString(UserMessageCategory category)
        {
            string str = string.Empty;
            switch (category)
            {
                case UserMessageCategory.NotebookAdapter:
                case UserMessageCategory.NotebookBattery:
                    str = FindStringResource("localSystem");
                    break;

                case UserMessageCategory.DockAdapter:
                case UserMessageCategory.Dock:
                    str = FindStringResource("localDockingStation");
                    break;

                default:
                    str = FindStringResource("localUnknown");
                    break;
            }
            return str;
        }

        /// <summary>
        /// Shows one alert. An empty message skips the dialog, the setting change and the
        /// timestamp, so a missing string resource suppresses the alert entirely.
        /// </summary>
        private void ProcessAlert(string message, AlertType type, string url = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                // The do-not-show-again box is offered only when IsAlertReadOnly is false for this
                // type.
                bool containOptions = !_provider.IsAlertReadOnly(type);

                // The registry timeout in seconds, default 180, is passed through, and AlertBox
                // starts its auto-dismiss timer only for values above 0. An auto-dismiss is
                // handled like an OK click, so a ticked box still takes effect.
                int timeout = RegistryPath.ReadValue<int>(RegistryPath.Alerts.Timeout, 180);
                AlertBoxResult result = AlertBox.ShowDialog(message, containOptions, timeout, url);
                // Only OkDoNotShowAgain changes state, switching the alert off for later runs; Ok,
                // Cancel or None leave it on.
                if (result == AlertBoxResult.OkDoNotShowAgain)
                {
                    _provider.SetAlertUserSetting(type, false);
                }

                // The unknown-battery time is stored after the dialog closes, whatever the user
                // chose, as DateTime.Now formatted by the current culture.
                if (type == AlertType.BatteryUnknown)
                {
                    RegistryPath.SaveValue(RegistryPath.Alerts.UnknownBatteryAlertLastDisplayed, DateTime.Now.ToString());
                }
            }
        }

        /// <summary>
        /// Variant for adapter messages that map to several alert types at once. The box is offered
        /// if any type may be changed. A ticked box switches off every type in the list, including
        /// those for which IsAlertReadOnly is true. No timestamp is written here.
        /// </summary>
        private void ProcessAlert(string message, List<AlertType> types, string url = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                bool containOptions = types.Any(alert => !_provider.IsAlertReadOnly(alert));

                int timeout = RegistryPath.ReadValue<int>(RegistryPath.Alerts.Timeout, 180);
                AlertBoxResult result = AlertBox.ShowDialog(message, containOptions, timeout, url);
                if (result == AlertBoxResult.OkDoNotShowAgain)
                {
                    types.ForEach(alert => _provider.SetAlertUserSetting(alert, false));
                }
            }
        }

        /// <summary>
        /// Reads the cause word as AdapterCause flags. If any flagged alert is on, one cause text
        /// and the remedy text are joined by a space, so an empty remedy leaves a trailing space.
        /// </summary>
        private void ProcessSingleAdapterMessage(UserMessageCategory category, ushort[] data)
        {
            List<AlertType> types = ProcessSingleAdapterAlertTypes(data);
            if (types.Count > 0)
            {
                string message = string.Empty;
                string cause = ProcessSingleAdapterCause(category, types);
                // A missing cause string leaves the message empty, which ProcessAlert treats as no
                // alert.
                if (!string.IsNullOrEmpty(cause))
                {
                    string remedy = ProcessAdapterRemedy(data);
                    message = string.Format("{0} {1}", cause, remedy);
                }
                // All collected types are passed, so ticking the box switches off each of them
                // even though the text names only one.
                ProcessAlert(message, types);
            }
        }

        /// <summary>
        /// Each flag is tested on its own, so one cause word can yield up to four types in this
        /// fixed order; a flag whose alert is off is dropped.
        /// </summary>
        private List<AlertType> ProcessSingleAdapterAlertTypes(ushort[] data)
        {
            List<AlertType> adapterTypes = new List<AlertType>();
            // The raw word is cast without a check, so bits with no tested AdapterCause member
            // have no effect.
            AdapterCause cause = (AdapterCause)data[UserMessageDataLayout.Cause];
            if (cause.HasFlag(AdapterCause.UndersizeAdapter) && _provider.IsAlertOn(AlertType.UndersizeAdapter))
            {
                adapterTypes.Add(AlertType.UndersizeAdapter);
            }
            if (cause.HasFlag(AdapterCause.BelowMinimumForExpressCharge) && _provider.IsAlertOn(AlertType.BelowMinimumForExpressCharge))
            {
                adapterTypes.Add(AlertType.BelowMinimumForExpressCharge);
            }
            if (cause.HasFlag(AdapterCause.BelowSystemMinimum) && _provider.IsAlertOn(AlertType.BelowSystemMinimum))
            {
                adapterTypes.Add(AlertType.BelowSystemMinimum);
            }
            if (cause.HasFlag(AdapterCause.AdapterUnknown) && _provider.IsAlertOn(AlertType.AdapterUnknown))
            {
                adapterTypes.Add(AlertType.AdapterUnknown);
            }

            return adapterTypes;
        }

        /// <summary>
        /// Picks one text by priority: undersize, then both minimum flags together, then express
        /// charge, then system minimum, then unknown adapter. For example, types
        /// {BelowMinimumForExpressCharge, BelowSystemMinimum} with the DockAdapter category format
        /// "localBelowMinimumForSystemAndExpressCharge" with the "localDockingStation" word.
        /// </summary>
        private string ProcessSingleAdapterCause(UserMessageCategory category, List<AlertType> types)
        {
            string causeTips = string.Empty;
            string deviceType = CategoryToString(category);
            if (types.Contains(AlertType.UndersizeAdapter))
            {
                // string.Format with an empty template gives an empty string, so a missing
                // resource becomes an empty cause.
                causeTips = string.Format(FindStringResource(AdapterCause.UndersizeAdapter), deviceType);
            }
            else if (types.Contains(AlertType.BelowSystemMinimum) && types.Contains(AlertType.BelowMinimumForExpressCharge))
            {
                causeTips = string.Format(FindStringResource("localBelowMinimumForSystemAndExpressCharge"), deviceType);
            }
            else if (types.Contains(AlertType.BelowMinimumForExpressCharge))
            {
                causeTips = string.Format(FindStringResource(AdapterCause.BelowMinimumForExpressCharge), deviceType);
            }
            else if (types.Contains(AlertType.BelowSystemMinimum))
            {
                causeTips = string.Format(FindStringResource(AdapterCause.BelowSystemMinimum), deviceType);
            }
            else if (types.Contains(AlertType.AdapterUnknown))
            {
                causeTips = string.Format(FindStringResource(AdapterCause.AdapterUnknown), deviceType);
            }

            return causeTips;
        }

        /// <summary>
        /// Only the AttachCorrectWattageAdapter flag yields text. The Info2 word fills {0} as a
        /// decimal number, so 0x005A shows as 90.
        /// </summary>
        private string ProcessAdapterRemedy(ushort[] data)
        {
            string remedyTips = string.Empty;
            // Shared by the single and dual adapter handlers, so both read the remedy from the
            // same index.
            AdapterRemedy remedy = (AdapterRemedy)data[UserMessageDataLayout.Remedy];
            if (remedy.HasFlag(AdapterRemedy.AttachCorrectWattageAdapter))
            {
                remedyTips = string.Format(FindStringResource(AdapterRemedy.AttachCorrectWattageAdapter), data[UserMessageDataLayout.Info2]);
            }

            return remedyTips;
        }

        /// <summary>
        /// Same flow as the single adapter path, but the cause word is read as DualAdapterCause.
        /// Its dock and notebook flags are folded into the shared adapter alert types.
        /// </summary>
        private void ProcessDualAdapterMessage(ushort[] data)
        {
            List<AlertType> types = ProcessDualAdapterAlertTypes(data);
            if (types.Count > 0)
            {
                string message = string.Empty;
                string cause = ProcessDualAdapterCause(types, (DualAdapterCause)data[UserMessageDataLayout.Cause]);
                if (!string.IsNullOrEmpty(cause))
                {
                    string remedy = ProcessAdapterRemedy(data);
                    message = string.Format("{0} {1}", cause, remedy);
                }
                ProcessAlert(message, types);
            }
        }

        /// <summary>
        /// Either the dock flag or the notebook flag raises the shared type, and both together
        /// still add it only once. Undersize has no dual flag and is never produced here.
        /// </summary>
        private List<AlertType> ProcessDualAdapterAlertTypes(ushort[] data)
        {
            List<AlertType> adapterTypes = new List<AlertType>();
            DualAdapterCause cause = (DualAdapterCause)data[UserMessageDataLayout.Cause];
            if (cause.HasFlag(DualAdapterCause.DockAdapterUnknown) || cause.HasFlag(DualAdapterCause.NotebookAdapterUnknown))
            {
                if (_provider.IsAlertOn(AlertType.AdapterUnknown))
                {
                    adapterTypes.Add(AlertType.AdapterUnknown);
                }
            }
            if (cause.HasFlag(DualAdapterCause.DockAdapterBelowMinimumForExpressCharge) || cause.HasFlag(DualAdapterCause.NotebookAdapterBelowMinimumForExpressCharge))
            {
                if (_provider.IsAlertOn(AlertType.BelowMinimumForExpressCharge))
                {
                    adapterTypes.Add(AlertType.BelowMinimumForExpressCharge);
                }
            }
            if (cause.HasFlag(DualAdapterCause.DockAdapterBelowSystemMinimum) || cause.HasFlag(DualAdapterCause.NotebookAdapterBelowSystemMinimum))
            {
                if (_provider.IsAlertOn(AlertType.BelowSystemMinimum))
                {
                    adapterTypes.Add(AlertType.BelowSystemMinimum);
                }
            }

            return adapterTypes;
        }

        /// <summary>
        /// The priority differs from the single path: there is no undersize case, and the combined
        /// text comes first. The device word comes from the dock flag of the matched condition. If
        /// it is set the text names the docking station, otherwise the notebook, so when both
        /// adapters are flagged the dock is named.
        /// </summary>
        private string ProcessDualAdapterCause(List<AlertType> types, DualAdapterCause cause)
        {
            string causeTips = string.Empty;
            if (types.Contains(AlertType.BelowMinimumForExpressCharge) && types.Contains(AlertType.BelowSystemMinimum))
            {
                // In the combined case, only the express-charge dock flag decides the device word,
                // even if the system-minimum flags point the other way.
                string deviceType = (cause.HasFlag(DualAdapterCause.DockAdapterBelowMinimumForExpressCharge) ?
                    CategoryToString(UserMessageCategory.DockAdapter) : CategoryToString(UserMessageCategory.NotebookAdapter));
                causeTips = string.Format(FindStringResource("localBelowMinimumForSystemAndExpressCharge"), deviceType);
            }
            else if (types.Contains(AlertType.BelowMinimumForExpressCharge))
            {
                string deviceType = (cause.HasFlag(DualAdapterCause.DockAdapterBelowMinimumForExpressCharge) ?
                    CategoryToString(UserMessageCategory.DockAdapter) : CategoryToString(UserMessageCategory.NotebookAdapter));
                causeTips = string.Format(FindStringResource(AdapterCause.BelowMinimumForExpressCharge), deviceType);
            }
            else if (types.Contains(AlertType.BelowSystemMinimum))
            {
                string deviceType = (cause.HasFlag(DualAdapterCause.DockAdapterBelowSystemMinimum) ?
                    CategoryToString(UserMessageCategory.DockAdapter) : CategoryToString(UserMessageCategory.NotebookAdapter));
                causeTips = string.Format(FindStringResource(AdapterCause.BelowSystemMinimum), deviceType);
            }
            else if (types.Contains(AlertType.AdapterUnknown))
            {
                string deviceType = (cause.HasFlag(DualAdapterCause.DockAdapterUnknown) ?
                    CategoryToString(UserMessageCategory.DockAdapter) : CategoryToString(UserMessageCategory.NotebookAdapter));
                causeTips = string.Format(FindStringResource(AdapterCause.AdapterUnknown), deviceType);
            }

            return causeTips;
        }

        /// <summary>
        /// Battery messages map to a single type, and the URL is non-null only for an unknown
        /// battery.
        /// </summary>
        private void ProcessBatteryMessage(UserMessageCategory category, ushort[] data)
        {
            AlertType type = ProcessBatteryAlertType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = ProcessBatteryCause(category, type);
                string url = ProcessBatteryUrl(type);
                ProcessAlert(message, type, url);
            }
        }

        /// <summary>
        /// Returns null for every type but BatteryUnknown. That type's link is read from a "local"
        /// key, not through FindUrlResource.
        /// </summary>
        private string ProcessBatteryUrl(AlertType type)
        {
            string url = null;
            switch (type)
            {
                case AlertType.BatteryUnknown:
                    url = FindStringResource("localBatteryURLInformation");
                    break;
            }
            return url;
        }

        /// <summary>
        /// The first set flag in this order decides, and if its alert is off the result is
        /// UndefinedAlert even when a later flag's alert is on. For example, BatteryUnknown and
        /// CommunicationIssue both set with the unknown-battery alert off shows nothing.
        /// </summary>
        private AlertType ProcessBatteryAlertType(ushort[] data)
        {
            BatteryCause causes = (BatteryCause)data[UserMessageDataLayout.Cause];
            if (causes.HasFlag(BatteryCause.BatteryUnknown))
            {
                return (_provider.IsAlertOn(AlertType.BatteryUnknown) ? AlertType.BatteryUnknown : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.CommunicationIssue))
            {
                return (_provider.IsAlertOn(AlertType.CommunicationIssue) ? AlertType.CommunicationIssue : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.HealthError_PermFail))
            {
                return (_provider.IsAlertOn(AlertType.HealthError_PermFail) ? AlertType.HealthError_PermFail : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.HealthFair_Caution2))
            {
                return (_provider.IsAlertOn(AlertType.HealthFair_Caution2) ? AlertType.HealthFair_Caution2 : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.HealthGood_Caution1))
            {
                return (_provider.IsAlertOn(AlertType.HealthGood_Caution1) ? AlertType.HealthGood_Caution1 : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.HealthPoor_Replace))
            {
                return (_provider.IsAlertOn(AlertType.HealthPoor_Replace) ? AlertType.HealthPoor_Replace : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.ReserveBatteryInsufficiantPower))
            {
                return (_provider.IsAlertOn(AlertType.ReserveBatteryInsufficiantPower) ? AlertType.ReserveBatteryInsufficiantPower : AlertType.UndefinedAlert);
            }
            else if (causes.HasFlag(BatteryCause.UnsupportedBatterySlice))
            {
                return (_provider.IsAlertOn(AlertType.UnsupportedBatterySlice) ? AlertType.UnsupportedBatterySlice : AlertType.UndefinedAlert);
            }
            return AlertType.UndefinedAlert;
        }

        /// <summary>
        /// Only the unknown-battery text varies with the battery category; each other type has one
        /// text keyed by its BatteryCause member name.
        /// </summary>
        private string ProcessBatteryCause(UserMessageCategory category, AlertType type)
        {
            string causeTips = string.Empty;
            if (type == AlertType.BatteryUnknown)
            {
                switch (category)
                {
                    case UserMessageCategory.NotebookBattery:
                        causeTips = FindStringResource("localNotebookBatteryUnknown");
                        break;
                    case UserMessageCategory.SliceBattery:
                        causeTips = FindStringResource("localSliceBatteryUnknown");
                        break;
                    case UserMessageCategory.DualBattery:
                        causeTips = FindStringResource("localDualBatteryUnknown");
                        break;
                }
            }
            else if (type == AlertType.CommunicationIssue)
            {
                causeTips = FindStringResource(BatteryCause.CommunicationIssue);
            }
            else if (type == AlertType.HealthGood_Caution1)
            {
                causeTips = FindStringResource(BatteryCause.HealthGood_Caution1);
            }
            else if (type == AlertType.HealthFair_Caution2)
            {
                causeTips = FindStringResource(BatteryCause.HealthFair_Caution2);
            }
            else if (type == AlertType.HealthPoor_Replace)
            {
                causeTips = FindStringResource(BatteryCause.HealthPoor_Replace);
            }
            else if (type == AlertType.HealthError_PermFail)
            {
                causeTips = FindStringResource(BatteryCause.HealthError_PermFail);
            }
            else if (type == AlertType.ReserveBatteryInsufficiantPower)
            {
                causeTips = FindStringResource(BatteryCause.ReserveBatteryInsufficiantPower);
            }
            else if (type == AlertType.UnsupportedBatterySlice)
            {
                causeTips = FindStringResource(BatteryCause.UnsupportedBatterySlice);
            }

            return causeTips;
        }

        /// <summary>
        /// Dock handler: the one known cause is paired with the dock remedy text, joined as in the
        /// adapter paths.
        /// </summary>
        private void ProcessDockMessage(ushort[] data)
        {
            AlertType type = ProcessDockAlertType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = string.Empty;
                string cause = ProcessDockCause(type);
                if (!string.IsNullOrEmpty(cause))
                {
                    string remedy = ProcessDockRemedy(data);
                    message = string.Format("{0} {1}", cause, remedy);
                }
                ProcessAlert(message, type);
            }
        }

        /// <summary>
        /// Only BatteryCannotPowerDockingStation is recognized; any other dock cause bits are
        /// ignored.
        /// </summary>
        private AlertType ProcessDockAlertType(ushort[] data)
        {
            DockCause cause = (DockCause)data[UserMessageDataLayout.Cause];
            if (cause.HasFlag(DockCause.BatteryCannotPowerDockingStation))
            {
                return (_provider.IsAlertOn(AlertType.BatteryCannotPowerDockingStation) ? AlertType.BatteryCannotPowerDockingStation : AlertType.UndefinedAlert);
            }
            return AlertType.UndefinedAlert;
        }

        private string ProcessDockCause(AlertType type)
        {
            string causeTips = string.Empty;
            if (type == AlertType.BatteryCannotPowerDockingStation)
            {
                causeTips = FindStringResource(DockCause.BatteryCannotPowerDockingStation);
            }

            return causeTips;
        }

        /// <summary>
        /// Reads the remedy word as DockRemedy. With the flag clear the remedy is empty and the
        /// message ends in a space.
        /// </summary>
        private string ProcessDockRemedy(ushort[] data)
        {
            string remedyTips = string.Empty;
            DockRemedy remedy = (DockRemedy)data[UserMessageDataLayout.Remedy];
            if (remedy.HasFlag(DockRemedy.AttachPowerAdapterToDockingStation))
            {
                remedyTips = FindStringResource(DockRemedy.AttachPowerAdapterToDockingStation);
            }

            return remedyTips;
        }

        /// <summary>
        /// USB-C handler: it picks one type and its text, plus a help link for four of the types.
        /// </summary>
        private void ProcessUsbCtypeMessage(ushort[] data)
        {
            AlertType type = ProcessUsbCtypeAlertType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = ProcessUsbCtypeCause(type);
                string url = ProcessUsbCtypeUrl(type);
                ProcessAlert(message, type, url);
            }
        }

        /// <summary>
        /// Three words are checked in turn: billboard, power, then dock, and within each word the
        /// first set flag decides. A matched flag returns at once, so if its alert is off no later
        /// flag or word is considered. For example, a billboard flag with its alert off hides any
        /// power or dock cause.
        /// </summary>
        private AlertType ProcessUsbCtypeAlertType(ushort[] data)
        {
            UsbCtypeBillboardCause billboardCause = (UsbCtypeBillboardCause)data[UsbCUserMessageDataLayout.BillboardError];
            if (billboardCause.HasFlag(UsbCtypeBillboardCause.UsbDeviceNotRecognized))
            {
                return (_provider.IsAlertOn(AlertType.UsbDeviceNotRecognized) ? AlertType.UsbDeviceNotRecognized : AlertType.UndefinedAlert);
            }
            else if (billboardCause.HasFlag(UsbCtypeBillboardCause.UsbPortIncompatibility))
            {
                return (_provider.IsAlertOn(AlertType.UsbPortIncompatibility) ? AlertType.UsbPortIncompatibility : AlertType.UndefinedAlert);
            }
            else if (billboardCause.HasFlag(UsbCtypeBillboardCause.DisplayPortIncompatibility))
            {
                return (_provider.IsAlertOn(AlertType.DisplayPortIncompatibility) ? AlertType.DisplayPortIncompatibility : AlertType.UndefinedAlert);
            }
            else if (billboardCause.HasFlag(UsbCtypeBillboardCause.PowerPortIncompatibility))
            {
                return (_provider.IsAlertOn(AlertType.PowerPortIncompatibility) ? AlertType.PowerPortIncompatibility : AlertType.UndefinedAlert);
            }
            else if (billboardCause.HasFlag(UsbCtypeBillboardCause.DockPortDeviceIncompatibility))
            {
                return (_provider.IsAlertOn(AlertType.DockPortDeviceIncompatibility) ? AlertType.DockPortDeviceIncompatibility : AlertType.UndefinedAlert);
            }
            else if (billboardCause.HasFlag(UsbCtypeBillboardCause.DockFirmwareUpdateRequiresReboot))
            {
                return (_provider.IsAlertOn(AlertType.DockFirmwareUpdateRequiresReboot) ? AlertType.DockFirmwareUpdateRequiresReboot : AlertType.UndefinedAlert);
            }

            // Reached only when none of the billboard flags listed above is set.
            UsbCtypePowerCause powerCause = (UsbCtypePowerCause)data[UsbCUserMessageDataLayout.TorritixPowerError];
            if (powerCause.HasFlag(UsbCtypePowerCause.PowerAdapterConnectedToNonPowerInput))
            {
                return (_provider.IsAlertOn(AlertType.PowerAdapterConnectedToNonPowerInput) ? AlertType.PowerAdapterConnectedToNonPowerInput : AlertType.UndefinedAlert);
            }
            else if (powerCause.HasFlag(UsbCtypePowerCause.PortPowerCapabilityBelowDeviceRequirement))
            {
                return (_provider.IsAlertOn(AlertType.PortPowerCapabilityBelowDeviceRequirement) ? AlertType.PortPowerCapabilityBelowDeviceRequirement : AlertType.UndefinedAlert);
            }
            else if (powerCause.HasFlag(UsbCtypePowerCause.DockConnectedToNonPowerInput))
            {
                return (_provider.IsAlertOn(AlertType.DockConnectedToNonPowerInput) ? AlertType.DockConnectedToNonPowerInput : AlertType.UndefinedAlert);
            }

            // Reached only when neither the billboard word nor the power word has a listed flag
            // set.
            UsbCtypeDockCause dockCause = (UsbCtypeDockCause)data[UsbCUserMessageDataLayout.TorritixDockError];
            if (dockCause.HasFlag(UsbCtypeDockCause.DockAttachmentDisabledSystemPort))
            {
                return (_provider.IsAlertOn(AlertType.DockAttachmentDisabledSystemPort) ? AlertType.DockAttachmentDisabledSystemPort : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.MultipleDocksNotSupported))
            {
                return (_provider.IsAlertOn(AlertType.MultipleDocksNotSupported) ? AlertType.MultipleDocksNotSupported : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPowerAdapterNotSupported))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPowerAdapterNotSupported) ? AlertType.UsbCPowerAdapterNotSupported : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCCableCapabilityBelowDockRequirement))
            {
                return (_provider.IsAlertOn(AlertType.UsbCCableCapabilityBelowDockRequirement) ? AlertType.UsbCCableCapabilityBelowDockRequirement : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPortCapabilityBelowDockRequirement))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPortCapabilityBelowDockRequirement) ? AlertType.UsbCPortCapabilityBelowDockRequirement : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCCableIncompatibleWithPort))
            {
                return (_provider.IsAlertOn(AlertType.UsbCCableIncompatibleWithPort) ? AlertType.UsbCCableIncompatibleWithPort : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPortPartialFuncitonalitySinglePortOnly))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPortPartialFuncitonalitySinglePortOnly) ? AlertType.UsbCPortPartialFuncitonalitySinglePortOnly : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPortPartialFuncitonalityAlternatePortAvailable))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable) ? AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPortDockConnectedToDisplayPort))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPortDockConnectedToDisplayPort) ? AlertType.UsbCPortDockConnectedToDisplayPort : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCPortSinglePortVideoDataOnly))
            {
                return (_provider.IsAlertOn(AlertType.UsbCPortSinglePortVideoDataOnly) ? AlertType.UsbCPortSinglePortVideoDataOnly : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCDualCCableIsNotSupported))
            {
                return (_provider.IsAlertOn(AlertType.UsbCDualCCableIsNotSupported) ? AlertType.UsbCDualCCableIsNotSupported : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCDualCCableIsOnlySupported))
            {
                return (_provider.IsAlertOn(AlertType.UsbCDualCCableIsOnlySupported) ? AlertType.UsbCDualCCableIsOnlySupported : AlertType.UndefinedAlert);
            }
            else if (dockCause.HasFlag(UsbCtypeDockCause.UsbCDualCDockIsNotCompatible))
            {
                return (_provider.IsAlertOn(AlertType.UsbCDualCDockIsNotCompatible) ? AlertType.UsbCDualCDockIsNotCompatible : AlertType.UndefinedAlert);
            }

            return AlertType.UndefinedAlert;
        }

        /// <summary>
        /// Maps each USB-C alert type back to the enum member of the word it came from, whose name
        /// forms the resource key; any other type leaves the text empty.
        /// </summary>
        private string ProcessUsbCtypeCause(AlertType type)
        {
            string causeTips = string.Empty;
            switch (type)
            {
                case AlertType.UsbDeviceNotRecognized:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.UsbDeviceNotRecognized);
                    break;
                case AlertType.UsbPortIncompatibility:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.UsbPortIncompatibility);
                    break;
                case AlertType.DisplayPortIncompatibility:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.DisplayPortIncompatibility);
                    break;
                case AlertType.PowerPortIncompatibility:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.PowerPortIncompatibility);
                    break;
                case AlertType.DockPortDeviceIncompatibility:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.DockPortDeviceIncompatibility);
                    break;
                case AlertType.DockFirmwareUpdateRequiresReboot:
                    causeTips = FindStringResource(UsbCtypeBillboardCause.DockFirmwareUpdateRequiresReboot);
                    break;
                case AlertType.PowerAdapterConnectedToNonPowerInput:
                    causeTips = FindStringResource(UsbCtypePowerCause.PowerAdapterConnectedToNonPowerInput);
                    break;
                case AlertType.PortPowerCapabilityBelowDeviceRequirement:
                    causeTips = FindStringResource(UsbCtypePowerCause.PortPowerCapabilityBelowDeviceRequirement);
                    break;
                case AlertType.DockConnectedToNonPowerInput:
                    causeTips = FindStringResource(UsbCtypePowerCause.DockConnectedToNonPowerInput);
                    break;
                case AlertType.DockAttachmentDisabledSystemPort:
                    causeTips = FindStringResource(UsbCtypeDockCause.DockAttachmentDisabledSystemPort);
                    break;
                case AlertType.MultipleDocksNotSupported:
                    causeTips = FindStringResource(UsbCtypeDockCause.MultipleDocksNotSupported);
                    break;
                case AlertType.UsbCPowerAdapterNotSupported:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPowerAdapterNotSupported);
                    break;
                case AlertType.UsbCCableCapabilityBelowDockRequirement:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCCableCapabilityBelowDockRequirement);
                    break;
                case AlertType.UsbCPortCapabilityBelowDockRequirement:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPortCapabilityBelowDockRequirement);
                    break;
                case AlertType.UsbCCableIncompatibleWithPort:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCCableIncompatibleWithPort);
                    break;
                case AlertType.UsbCPortPartialFuncitonalitySinglePortOnly:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPortPartialFuncitonalitySinglePortOnly);
                    break;
                case AlertType.UsbCPortPartialFuncitonalityAlternatePortAvailable:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPortPartialFuncitonalityAlternatePortAvailable);
                    break;
                case AlertType.UsbCPortDockConnectedToDisplayPort:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPortDockConnectedToDisplayPort);
                    break;
                case AlertType.UsbCPortSinglePortVideoDataOnly:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCPortSinglePortVideoDataOnly);
                    break;
                case AlertType.UsbCDualCCableIsNotSupported:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCDualCCableIsNotSupported);
                    break;
                case AlertType.UsbCDualCCableIsOnlySupported:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCDualCCableIsOnlySupported);
                    break;
                case AlertType.UsbCDualCDockIsNotCompatible:
                    causeTips = FindStringResource(UsbCtypeDockCause.UsbCDualCDockIsNotCompatible);
                    break;
            }
            return causeTips;
        }

        /// <summary>
        /// Only these four types carry a help link; the rest pass null to the dialog.
        /// </summary>
        private string ProcessUsbCtypeUrl(AlertType type)
        {
            string url = null;
            switch (type)
            {
                case AlertType.UsbCCableCapabilityBelowDockRequirement:
                    url = FindUrlResource(UsbCtypeDockCause.UsbCCableCapabilityBelowDockRequirement);
                    break;
                case AlertType.UsbCPortCapabilityBelowDockRequirement:
                    url = FindUrlResource(UsbCtypeDockCause.UsbCPortCapabilityBelowDockRequirement);
                    break;
                case AlertType.UsbCPortDockConnectedToDisplayPort:
                    url = FindUrlResource(UsbCtypeDockCause.UsbCPortDockConnectedToDisplayPort);
                    break;
                case AlertType.DockPortDeviceIncompatibility:
                    url = FindUrlResource(UsbCtypeBillboardCause.DockPortDeviceIncompatibility);
                    break;
            }
            return url;
        }

        /// <summary>
        /// Fan failure texts have no remedy part and no link.
        /// </summary>
        private void ProcessFanFailureMessage(ushort[] data)
        {
            AlertType type = ProcessFanFailureType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = ProcessFanFailureCause(type);
                ProcessAlert(message, type);
            }
        }

        /// <summary>
        /// The priority is catastrophic, then GPU, then CPU. As in the other handlers, a matched
        /// flag whose alert is off ends the search.
        /// </summary>
        private AlertType ProcessFanFailureType(ushort[] data)
        {
            FanFailureCause cause = (FanFailureCause)data[FanFailureUserMessageDataLayout.Cause];
            if (cause.HasFlag(FanFailureCause.CatastrophicFanFailure))
            {
                return (_provider.IsAlertOn(AlertType.CatastrophicFanFailure) ? AlertType.CatastrophicFanFailure : AlertType.UndefinedAlert);
            }
            else if (cause.HasFlag(FanFailureCause.MinimalGpuFanFailure))
            {
                return (_provider.IsAlertOn(AlertType.MinimalGpuFanFailure) ? AlertType.MinimalGpuFanFailure : AlertType.UndefinedAlert);
            }
            else if (cause.HasFlag(FanFailureCause.MinimalCpuFanFailure))
            {
                return (_provider.IsAlertOn(AlertType.MinimalCpuFanFailure) ? AlertType.MinimalCpuFanFailure : AlertType.UndefinedAlert);
            }

            return AlertType.UndefinedAlert;
        }

        /// <summary>
        /// Both minimal failures share the "localMinimalFanFailure" template, with the CPU or GPU
        /// word placed into {0}.
        /// </summary>
        private string ProcessFanFailureCause(AlertType type)
        {
            string causeTips = string.Empty;
            if (type == AlertType.CatastrophicFanFailure)
            {
                causeTips = FindStringResource(FanFailureCause.CatastrophicFanFailure);
            }
            else if (type == AlertType.MinimalCpuFanFailure)
            {
                // If the template is missing the text is empty. If only the device word is
                // missing, the template is shown with an empty word in its place.
                string minimalFanFailure = FindStringResource("localMinimalFanFailure");
                string cpu = FindStringResource("localCpu");
                causeTips = string.Format(minimalFanFailure, cpu);
            }
            else if (type == AlertType.MinimalGpuFanFailure)
            {
                string minimalFanFailure = FindStringResource("localMinimalFanFailure");
                string gpu = FindStringResource("localGpu");
                causeTips = string.Format(minimalFanFailure, gpu);
            }

            return causeTips;
        }

        /// <summary>
        /// Dock power handler, built like the dock path but with its own remedy text.
        /// </summary>
        private void ProcessDockPowerMessage(ushort[] data)
        {
            AlertType type = ProcessDockPowerType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = string.Empty;
                string cause = ProcessDockPowerCause(type);
                if (!string.IsNullOrEmpty(cause))
                {
                    string remedy = ProcessDockPowerRemedy(data);
                    message = string.Format("{0} {1}", cause, remedy);
                }
                ProcessAlert(message, type);
            }
        }

        /// <summary>
        /// The cause word is read with AdapterCause flags, and only BelowSystemMinimum maps to the
        /// dock-power alert.
        /// </summary>
        private AlertType ProcessDockPowerType(ushort[] data)
        {
            AdapterCause cause = (AdapterCause)data[UserMessageDataLayout.Cause];
            if (cause.HasFlag(AdapterCause.BelowSystemMinimum))
            {
                return (_provider.IsAlertOn(AlertType.DockPowerCapabilityBelowSystemMinimum) ? AlertType.DockPowerCapabilityBelowSystemMinimum : AlertType.UndefinedAlert);
            }

            return AlertType.UndefinedAlert;
        }

        private string ProcessDockPowerCause(AlertType type)
        {
            string causeTips = string.Empty;
            if (type == AlertType.DockPowerCapabilityBelowSystemMinimum)
            {
                // The key comes from the AlertType name, giving
                // "localDockPowerCapabilityBelowSystemMinimum", not from a cause enum.
                causeTips = FindStringResource(AlertType.DockPowerCapabilityBelowSystemMinimum);
            }

            return causeTips;
        }

        /// <summary>
        /// Tests the same AttachCorrectWattageAdapter flag as the adapter remedy but formats Info2
        /// into "localAttachAdditionalPowerAdapterToSystem".
        /// </summary>
        private string ProcessDockPowerRemedy(ushort[] data)
        {
            string remedyTips = string.Empty;
            AdapterRemedy remedy = (AdapterRemedy)data[UserMessageDataLayout.Remedy];
            if (remedy.HasFlag(AdapterRemedy.AttachCorrectWattageAdapter))
            {
                remedyTips = string.Format(FindStringResource("localAttachAdditionalPowerAdapterToSystem"), data[UserMessageDataLayout.Info2]);
            }

            return remedyTips;
        }

        /// <summary>
        /// Wireless charging handler: one type and its text only, with no remedy or link.
        /// </summary>
        private void ProcessWirelessChargingMessage(ushort[] data)
        {
            AlertType type = ProcessWirelessChargingAlertType(data);
            if (type != AlertType.UndefinedAlert)
            {
                string message = ProcessWirelessChargingCause(type);
                ProcessAlert(message, type);
            }
        }

        /// <summary>
        /// The cause is read at WirelessChargingUserMessageDataLayout.Cause. The thermal issue
        /// outranks coil offset, and a matched flag whose alert is off shows nothing.
        /// </summary>
        private AlertType ProcessWirelessChargingAlertType(ushort[] data)
        {
            WirelessChargingCause cause = (WirelessChargingCause)data[WirelessChargingUserMessageDataLayout.Cause];
            if (cause.HasFlag(WirelessChargingCause.WirelessChargingThermalIssue))
            {
                return (_provider.IsAlertOn(AlertType.WirelessChargingThermalIssue) ? AlertType.WirelessChargingThermalIssue : AlertType.UndefinedAlert);
            }
            else if (cause.HasFlag(WirelessChargingCause.WirelessChargingCoilOffset))
            {
                return (_provider.IsAlertOn(AlertType.WirelessChargingCoilOffset) ? AlertType.WirelessChargingCoilOffset : AlertType.UndefinedAlert);
            }
            return AlertType.UndefinedAlert;
        }

        /// <summary>
        /// Any type other than the two wireless ones leaves the text empty.
        /// </summary>
        private string ProcessWirelessChargingCause(AlertType type)
        {
            string causeTips = string.Empty;
            switch (type)
            {
                case AlertType.WirelessChargingThermalIssue:
                    causeTips = FindStringResource(WirelessChargingCause.WirelessChargingThermalIssue);
                    break;
                case AlertType.WirelessChargingCoilOffset:
                    causeTips = FindStringResource(WirelessChargingCause.WirelessChargingCoilOffset);
                    break;
            }

            return causeTips;
        }
    }
}
