using System;
using System.IO;
using System.Text.RegularExpressions;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.DataAbstraction;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// The core's WMI calls, answered by the stand-ins of stubs/ on this machine
    /// </summary>
    public class StubBackedTests
    {
        private static readonly byte[] BiosAndSystem = SmbiosDump.Join(
            SmbiosDump.BiosInformation(0x0000, "Torritix", "A07", "03/14/2024"),
            SmbiosDump.SystemInformation(0x0100, "Torritix", "Book 14", "7XK2Q33", Guid.Empty));

        /// <summary>
        /// A dump with the BIOS and system tables, a calling interface table and the end table
        /// </summary>
        private static SmbiosDumpFile Dump()
        {
            return new SmbiosDumpFile(BiosAndSystem, SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x40, 0x00000003), SmbiosDump.Table(127, 0x7F00, new byte[0]));
        }

        [Fact]
        public void SimulatedRawSmbiosDataIsTheDumpWithTheBatteryClass()
        {
            using (SmbiosDumpFile dump = Dump())
            using (new Simulator())
            {
                byte[] expected = (byte[])dump.Bytes.Clone();
                // SupportedCommands begins at byte 7 of the table; the battery class bit 0x100 is in its second byte
                expected[BiosAndSystem.Length + 8] |= 0x01;
                Assert.Equal(expected, new DataAbstractor().GetRawSmbiosData());
            }
        }

        [Fact]
        public void SystemDataComesFromTheDump()
        {
            using (Dump())
            {
                SystemData data = new DataAbstractor().GetSystemData();
                Assert.Equal("Book 14", data.ModelName);
                Assert.Equal("A07", data.BiosVersion);
                Assert.Equal("7XK2Q33", data.ServiceTag);
            }
        }

        [Fact]
        public void LastRebootTimeIsTheBootTime()
        {
            long btime = long.Parse(Regex.Match(File.ReadAllText("/proc/stat"), @"^btime (\d+)", RegexOptions.Multiline).Groups[1].Value);
            DateTime boot = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(btime);

            Assert.Equal(boot, new DataAbstractor().GetSystemLastRebootTime());
        }
    }
}
