/*
 * Tests UserMessageComponent.Process, which starts AlertsUserMessage.exe from the folder named by
 * the InstallPath registry value and passes the data as its argument. A shell script placed under
 * that name writes its argument to a file, and the tests poll for that file. The constructor saves
 * InstallPath and Dispose restores or deletes it. The cases cover a missing program, logged as
 * ALRT-UM3, and an unset path, which falls back to the assembly's folder and logs ALRT-UM1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Torritix.CommandPowerManager.Alerts;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class UserMessageComponentTests : IDisposable
    {
        private readonly SystemRegistry _registry = new SystemRegistry(RegistryView.Registry64);
        /// <summary>
        /// Kept as object so null can record that the value did not exist.
        /// </summary>
        private readonly object _installPath;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cpm-alert-" + Guid.NewGuid().ToString("N"));

        public UserMessageComponentTests()
        {
            _installPath = _registry.GetRegValue(RegistryPath.InstallPath, null);
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (_installPath == null)
            {
                _registry.DeleteRegValue(RegistryPath.InstallPath);
            }
            else
            {
                _registry.SetRegValue(RegistryPath.InstallPath, _installPath, RegistryValueKind.String);
            }
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Puts a stand-in alert program into a folder; it writes its argument into a file next to it
        /// </summary>
        private static string PlaceAlertProgram(string folder)
        {
            string program = Path.Combine(folder, "AlertsUserMessage.exe");
            string output = Path.Combine(folder, "argument.txt");
            // Fails rather than overwrite a program that is already there.
            Assert.False(File.Exists(program), "a real alert program is in the way: " + program);
            // Writing to a .tmp file and then moving it means WaitForFile never reads a
            // half-written argument.
            File.WriteAllText(program, "#!/bin/sh\necho \"$1\" > \"" + output + ".tmp\" && mv \"" + output + ".tmp\" \"" + output + "\"\n");
            // The script needs the execute bit. Waiting for chmod makes sure it is runnable before
            // Process starts it.
            using (Process chmod = Process.Start("chmod", "+x \"" + program + "\""))
            {
                chmod.WaitForExit();
            }
            return output;
        }

        private static string WaitForFile(string path)
        {
            // Polls for up to 300 × 100 ms = 30 s. If the file never appears, ReadAllText throws
            // and the test fails.
            for (int i = 0; i < 300 && !File.Exists(path); i++)
            {
                Thread.Sleep(100);
            }
            // Trim drops the newline that echo appends.
            return File.ReadAllText(path).Trim();
        }

        [Fact]
        public void ProcessStartsAlertProgramFromInstallPathWithData()
        {
            string output = PlaceAlertProgram(_folder);
            _registry.SetRegValue(RegistryPath.InstallPath, _folder, RegistryValueKind.String);

            new UserMessageComponent().Process("000100020003000400050006");

            Assert.Equal("000100020003000400050006", WaitForFile(output));
        }

        [Fact]
        public void ProcessLogsAndStartsNothingWhenProgramIsMissing()
        {
            _registry.SetRegValue(RegistryPath.InstallPath, _folder, RegistryValueKind.String);

            using (LogCapture log = new LogCapture())
            {
                new UserMessageComponent().Process("0001000200030004");
                Assert.True(log.Logged("ALRT-UM3"));
            }
            // The folder must stay empty: no program was placed, and no argument file was written.
            Assert.Empty(Directory.GetFiles(_folder));
        }

        [Fact]
        public void ProcessFallsBackToItsOwnFolderWhenInstallPathIsUnset()
        {
            string ownFolder = Path.GetDirectoryName(typeof(UserMessageComponent).Assembly.Location);
            string output = PlaceAlertProgram(ownFolder);
            // Dispose puts the saved value back afterwards.
            _registry.DeleteRegValue(RegistryPath.InstallPath);
            try
            {
                using (LogCapture log = new LogCapture())
                {
                    new UserMessageComponent().Process("00010002");
                    Assert.True(log.Logged("ALRT-UM1"));
                }
                Assert.Equal("00010002", WaitForFile(output));
            }
            finally
            {
                // Removing the script from the assembly folder keeps the check in
                // PlaceAlertProgram from failing on later runs.
                File.Delete(Path.Combine(ownFolder, "AlertsUserMessage.exe"));
                File.Delete(output);
            }
        }
    }
}
