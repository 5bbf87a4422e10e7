/*
 * Launches a separate message executable on behalf of a caller that creates this COM-visible
 * serviced component by its ProgID. Process finds the install folder in the 64-bit registry view,
 * or uses the folder of this assembly when that read throws or comes back empty. It then starts
 * the exe found there with the caller's data as its command line. Registry and launch failures are
 * logged under distinct codes and are not rethrown.
 */
using System;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using Microsoft.Win32;
using System.Diagnostics;
using System.EnterpriseServices;
using System.IO;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.Alerts
{
    [ ComVisible( true ) ] // Set to true to allow ProgID creation
    [ EventTrackingEnabled( true ) ]
    [ ProgId( "Torritix.CommandPowerManager.Alerts.UserMessage" ) ]
    public class UserMessageComponent : ServicedComponent
    {
        private const string USER_MESSAGE_EXE = "AlertsUserMessage.exe";

        public UserMessageComponent()
        { }

        public void Process( string data )
        {
            // get the root install folder
            string prefix = String.Empty;
            try
            {
                SystemRegistry reg;

                reg = new SystemRegistry( RegistryView.Registry64 );
                prefix = (String)reg.GetRegValue(RegistryPath.InstallPath, String.Empty);

                // Throwing here sends an empty value into the same catch as a missing one, so both
                // fall back to the assembly folder.
                if (String.IsNullOrEmpty(prefix))
                    throw new Exception("Registry value empty or not found");
            }
            catch (Exception ex)
            {
                ex.Data.Add("RegPath", RegistryPath.InstallPath);

                Logger.TryWriteLogText("Unable to read registry value", ex, "ALRT-UM1", EventLogEntryType.Error);
                // Attempt to use the folder of this assembly
                prefix = Path.GetDirectoryName(typeof(UserMessageComponent).Assembly.Location);
            }

            // If the fallback folder also lacks the exe, the File.Exists check below fails and the
            // not-found message is logged.
            string exePath = Path.Combine( prefix, USER_MESSAGE_EXE );

            // do some validation before we attemp to launch
            if (File.Exists( exePath ))
            {
                try
                {
                    // prepare the process to run
                    using (Process process = new Process())
                    {
                        // Data is passed through as the raw argument string, so the caller must do
                        // any quoting or escaping.
                        process.StartInfo = new ProcessStartInfo()
                        {
                            FileName = exePath,
                            Arguments = data
                        };
                        // Start the process with the info we specified.
                        process.Start();
                    }
                }
                catch (Exception ex)
                {
                    ex.Data.Add("Path", exePath);
                    ex.Data.Add("Data", data);

                    Logger.TryWriteLogText( "Unable to launch user message alert",
                        ex, "ALRT-UM2", EventLogEntryType.Error );
                }
            }
            else
                Logger.TryWriteLogText( "Unable to launch user message alert. File not found.",
                    EventLogEntryType.Error, "ALRT-UM3" );
        }
    }
}
