/*
 * Entry point of the alert helper process. It takes one command-line argument, a hex string,
 * decodes it into 16-bit words and passes them to UserMessage, which shows the matching dialog.
 * The argument's length alone selects the layout, at four hex digits per word, checked in the
 * order general, USB-C, then fan failure. The return value reports success, a missing argument, or
 * data that fits no layout.
 */
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Torritix.CommandPowerManager.Alerts.UserMessage
{
    public sealed class RunExe
    {
        /// <summary>
        /// The return result to the context caller.
        /// </summary>
        public enum AppResult
        {
            Success  = 0,
            Error    = 1,
            DataInvalid = 2
        }

        /// <summary>
        /// This Main method's job is to identify the type of API called - it does not do that
        /// processing on the user message such as show the UI or action the user's request.
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                // No message data provided.
                // exit(1)
                return (int) AppResult.Error;
            }

            // The App is built before any parsing so that its string and style resources are in
            // place for the dialogs UserMessage opens.
            App app = new App();
            string userMessage = args[0];

            bool debugEnabled = false;

            // Debug logging of the raw argument is optional. Any exception while reading the
            // setting or writing the log is ignored, and processing goes on.
            try
            {
                debugEnabled = RegistryPath.ReadValue(string.Format(RegistryPath.UserInterface.ValueFromRootFormat, "DebugAlerts"), defaultValue: false);

                if (debugEnabled)
                {
                    string debugLogText = string.Format(format: "User Message Data: {0}", arg0: userMessage);
                    Logger.TryWriteLogText(debugLogText, System.Diagnostics.EventLogEntryType.Information, "");
                }
            }

            catch
            {
            }

            // For example, a DataSize of 8 would give ^[0-9a-fA-F]{32}$, so input of any other
            // length or with a non-hex character fails.
            string userMessageDataRegex = @"^[0-9a-fA-F]{" + (UserMessageDataLayout.DataSize*4) + "}$";

            string usbCUserMessageDataRegex = @"^[0-9a-fA-F]{" + (UsbCUserMessageDataLayout.DataSize*4) + "}$";

            string fanFailureUserMessageDataRegex = @"^[0-9a-fA-F]{" + (FanFailureUserMessageDataLayout.DataSize * 4) + "}$";

            // If two layouts share a DataSize, the first matching branch takes the input.
            if (Regex.IsMatch(userMessage, userMessageDataRegex))
            {
                var data = ParseInputString(userMessage, UserMessageDataLayout.DataSize);
                var processor = new UserMessage(app);
                processor.Process(data);

                // Return success.
                return (int)AppResult.Success;
            }
            else if (Regex.IsMatch(userMessage, usbCUserMessageDataRegex))
            {
                var data = ParseInputString(userMessage, UsbCUserMessageDataLayout.DataSize);
                var processor = new UserMessage(app);
                processor.Process(data);

                return (int)AppResult.Success;    
            }
            else if (Regex.IsMatch(userMessage, fanFailureUserMessageDataRegex))
            {
                var data = ParseInputString(userMessage, FanFailureUserMessageDataLayout.DataSize);
                var processor = new UserMessage(app);
                processor.Process(data);

                return (int)AppResult.Success;
            }
            else
            {
                string failureLogText = string.Format(format: "Invalid User Message Data: {0}", arg0: userMessage);
                Logger.TryWriteLogText(failureLogText, System.Diagnostics.EventLogEntryType.Error, "GUI-RE1");

                return (int)AppResult.DataInvalid;
            }
        }

        /// <summary>
        /// Splits the string into consecutive 4-digit hex groups; for example, "000A0102" with size
        /// 2 gives {10, 258}. The caller must pass at least size*4 characters, which the length
        /// checks in Main ensure.
        /// </summary>
        public static UInt16[] ParseInputString(string input, int size)
        {
            ushort[] data = new ushort[size];
            for (int i = 0; i < size; ++i)
            {
                data[i] = ushort.Parse(input.Substring(i * 4, 4), NumberStyles.HexNumber);
            }
            return data;
        }
    }
}
