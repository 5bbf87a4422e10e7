/*
 * Turns one command-line word into an action. Process lowercases the word, records the matching
 * CommandTypes value, and then does one of two things: it calls the battery-extender provider to
 * switch the mode, or it checks the mode and shows a TrayAlert popup with a localized string.
 * FindStringResource reads strings from the App given to Process, so Process must run first. The
 * static helpers create a new provider on every call and turn any exception into a false result.
 * Popups share one static tray handler, which ShowTaskTrayAlertText installs again before each
 * popup.
 */
using System;
using Torritix.CommandPowerManager.BatteryExtender.Util.Controls;

namespace Torritix.CommandPowerManager.BatteryExtender.Util
{
    public class Commands
    {
        /// <summary>
        /// Holds the last command Process recognised; it is None before Process runs and after an
        /// unknown word.
        /// </summary>
        internal CommandTypes Command { get; set; }

        public Commands()
        {
            Command = CommandTypes.None;
        }

        /// <summary>
        /// Set by Process and used by FindStringResource for every string lookup.
        /// </summary>
        private App _app;

        /// <summary>
        /// Processes an argument
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="app"></param>
        internal void Process(string argument, App app)
        {
            _app = app;

            // Matching ignores case, so "ServiceBEIsOn" and "SERVICEBEISON" both reach the first
            // case.
            switch (argument.ToLowerInvariant())
            {
                case "servicebeison":
                    Command = CommandTypes.ServiceBEIsOn;
                    var msgBEIsOn = FindStringResource("localBEIsOn");
                    // The message is looked up first, but the popup appears only when the provider
                    // agrees the mode is on; otherwise nothing is shown.
                    if (IsBEOn())
                    {
                        ShowTaskTrayAlertText(msgBEIsOn);
                    }
                    break;

                case "servicebeisoff":
                    Command = CommandTypes.ServiceBEIsOff;
                    var msgBEIsOff = FindStringResource("localBEIsOff");
                    if (IsBEOn())
                    {
                        ShowTaskTrayAlertText(msgBEIsOff, true);
                    }
                    break;

                case "turnbeoff":
                    Command = CommandTypes.TurnBEOff;
                    // The true/false result is not used here, so a failed switch gives no
                    // feedback.
                    TurnOffBEInProvider();
                    break;

                case "turnbeon":
                    Command = CommandTypes.TurnBEOn;
                    TurnOnBEInProvider();
                    break;

                default:
                    Command = CommandTypes.None;
                    break;
            }
        }

        /// <summary>
        /// Returns the named string resource, or an empty string when the key is missing, is not a
        /// string, or is empty.
        /// </summary>
        private string FindStringResource(string name)
        {
            var value = string.Empty;
            var resource = _app.TryFindResource(name) as string;

            if (!string.IsNullOrEmpty(resource))
            {
                value = resource;
            }

            return value;
        }

        #region Command Types

        internal enum CommandTypes
        {
            None,
            ServiceBEIsOn,
            ServiceBEIsOff,
            TurnBEOff,
            TurnBEOn
        }

        #endregion Command Types

        #region Task Tray Event Handling

        private static void TaskTrayEventHandler(object sender, TaskTrayEventArgs e)
        {
        }

        public static void SetTaskTrayEventHandler(EventHandler<TaskTrayEventArgs> handler)
        {
            // Replaces any handler stored before, since the field holds only one delegate.
            _trayEventHandler = handler.Invoke;
        }

        private static EventHandler<TaskTrayEventArgs> _trayEventHandler;

        #endregion Task Tray Event Handling

        #region Alert Popup

        /// <summary>
        /// Displays a alert window with given text. This method is asynchronous.
        /// </summary>
        /// <param name="text"></param>
        public static void ShowTaskTrayAlertText(string text, bool turnOffBELink = false)
        {
            // Installs the empty handler every time, so TrayAlert always gets a non-null handler;
            // its constructor throws on null.
            SetTaskTrayEventHandler(TaskTrayEventHandler);

            var alert = new TrayAlert(_trayEventHandler)
            {
                AlertText = text,
                BELinkVisibility = turnOffBELink
            };

            // The plain notice stays for 60 s, while the notice with the turn-off button keeps
            // TrayAlert's 30 s default. TimeoutMS must be set before Popup, because Popup reads it
            // when it builds its timer.
            if (!turnOffBELink) alert.TimeoutMS = 60000;

            // Returns as soon as the window is shown; the close comes later from the dispatcher
            // timer or from the user.
            alert.Popup();
        }
        #endregion Alert Popup

        #region Command Methods

        /// <summary>
        /// Turn off BE. This returns true if the command was sent to the provider.
        /// </summary>
        /// <returns></returns>
        public static bool TurnOffBEInProvider()
        {
            // Returns true even when the mode is already off and nothing is sent; only an
            // exception gives false.
            var success = true;
            try
            {
                var batteryExtender = new Objects.BatteryExtenderProvider();
                if (batteryExtender.IsActive)
                {
                    batteryExtender.TurnOnOrOffBatteryExtenderMode(Objects.BatteryExtenderActionType.TurnOff);
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Turn on BE. This returns true if the command was sent to the provider.
        /// </summary>
        /// <returns></returns>
        public static bool TurnOnBEInProvider()
        {
            // Returns true even when the mode is already on; only an exception gives false.
            var success = true;

            try
            {
                var batteryExtender = new Objects.BatteryExtenderProvider();
                if (!batteryExtender.IsActive)
                {
                    batteryExtender.TurnOnOrOffBatteryExtenderMode(Objects.BatteryExtenderActionType.TurnOn);
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Returns if BE is On.
        /// NOTE: The Standard service is a system service, so it shouldn't need IsAdmin checks like Advanced (which is an application that goes through elevation).
        /// </summary>
        /// <returns></returns>
        public static bool IsBEOn()
        {
            // Any provider failure, including one while building the provider, counts as off.
            var isOn = false;
            try
            {
                var batteryExtender = new Objects.BatteryExtenderProvider();
                if (batteryExtender.IsActive)
                {
                    isOn = true;
                }
                else
                {
                    isOn = false;
                }
            }
            catch (Exception)
            {
                isOn = false;
            }

            return isOn;
        }

        #endregion Command Methods
    }
}
