using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.DataAbstraction;
using Torritix.CommandPowerManager.Simulation.Bios;
using Torritix.CommandPowerManager.Utilities;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// The core's WMI and service calls, answered by the stand-ins of stubs/ on this machine
    /// </summary>
    public class StubBackedTests
    {
        private const string DumpVariable = "TORRITIX_SMBIOS_DUMP";
        private const int CallingInterfaceOffset = 96;

        [Fact]
        public void SimulatedRawSmbiosDataIsTheDumpWithTheBatteryClass()
        {
            string folder = NewFolder();
            string previousDump = Environment.GetEnvironmentVariable(DumpVariable);
            byte[] dump = WriteDump(folder);
            string configFile = Path.Combine(folder, "BiosSimulation.xml");
            new BiosSimulationConfig().SaveToFile(configFile);
            SystemRegistry registry = new SystemRegistry(RegistryView.Registry64);
            registry.SetRegValue(RegistryPath.BiosSimulationMode, configFile, RegistryValueKind.String);
            try
            {
                byte[] expected = (byte[])dump.Clone();
                // SupportedCommands begins at byte 7 of the table; the battery class bit 0x100 is in its second byte
                expected[CallingInterfaceOffset + 8] |= 0x01;
                Assert.Equal(expected, new DataAbstractor().GetRawSmbiosData());
            }
            finally
            {
                registry.DeleteRegValue(RegistryPath.BiosSimulationMode);
                Environment.SetEnvironmentVariable(DumpVariable, previousDump);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SystemDataComesFromTheDump()
        {
            string folder = NewFolder();
            string previousDump = Environment.GetEnvironmentVariable(DumpVariable);
            WriteDump(folder);
            try
            {
                SystemData data = new DataAbstractor().GetSystemData();
                Assert.Equal("Book 14", data.ModelName);
                Assert.Equal("A07", data.BiosVersion);
                Assert.Equal("7XK2Q33", data.ServiceTag);
            }
            finally
            {
                Environment.SetEnvironmentVariable(DumpVariable, previousDump);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void BatteryExtenderServiceStartsTakesItsStartTypeAndStops()
        {
            DataAbstractor abstractor = new DataAbstractor();
            ServiceController service = new ServiceController();
            service.ServiceName = DataAbstractor.BATTERY_EXTENDER_SERVICE_NAME;
            SystemRegistry registry = new SystemRegistry();
            abstractor.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StopService);

            Assert.True(abstractor.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StartService));
            Assert.Equal(ServiceControllerStatus.Running, service.Status);
            Assert.True(abstractor.ModifyBatteryExtenderService(BatteryExtenderServiceAction.SetAutoStartWithSystem));
            Assert.Equal((int)ServiceStartType.Automatic, registry.GetRegValue(string.Format(RegistryCalls.BatteryExtender.StartValueServices, service.ServiceName), null));
            Assert.Equal(1, registry.GetRegValue(string.Format(RegistryCalls.BatteryExtender.DelayStartValueServices, service.ServiceName), null));
            Assert.True(abstractor.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StopService));
            Assert.Equal(ServiceControllerStatus.Stopped, service.Status);
        }

        [Fact]
        public void LastRebootTimeIsTheBootTime()
        {
            long btime = long.Parse(Regex.Match(File.ReadAllText("/proc/stat"), @"^btime (\d+)", RegexOptions.Multiline).Groups[1].Value);
            DateTime boot = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(btime);

            Assert.Equal(boot, new DataAbstractor().GetSystemLastRebootTime());
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cpm-stub-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Writes an SMBIOS structure table (BIOS, system, calling interface, end) and names it in the environment
        /// </summary>
        private static byte[] WriteDump(string folder)
        {
            byte[] bios = Structure(0x00, new byte[] { 1, 2, 0, 0xF0, 3, 0xFF, 0x80, 0, 0, 0, 0, 0, 0, 0 }, "Torritix", "A07", "03/14/2024");
            byte[] system = Structure(0x01, new byte[] { 1, 2, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 6, 0, 0 }, "Torritix", "Book 14", "7XK2Q33");
            byte[] callingInterface = Structure(0xDA, new byte[] { 0xB2, 0x00, 0x40, 0x03, 0x00, 0x00, 0x00 });
            byte[] end = Structure(0x7F, new byte[0]);
            byte[] dump = bios.Concat(system).Concat(callingInterface).Concat(end).ToArray();
            Assert.Equal(0xDA, dump[CallingInterfaceOffset]);

            string dumpFile = Path.Combine(folder, "smbios.bin");
            File.WriteAllBytes(dumpFile, dump);
            Environment.SetEnvironmentVariable(DumpVariable, dumpFile);
            return dump;
        }

        private static byte[] Structure(byte type, byte[] fields, params string[] strings)
        {
            byte[] header = { type, (byte)(4 + fields.Length), 0x00, type };
            byte[] text = Encoding.ASCII.GetBytes(strings.Length == 0 ? "\0\0" : string.Join("\0", strings) + "\0\0");
            return header.Concat(fields).Concat(text).ToArray();
        }
    }
}
