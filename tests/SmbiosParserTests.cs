/*
 * Tests SmbiosTableParser.ParseSmbiosTables on byte buffers that SmbiosDump builds table by table.
 * Each table is expected under its handle, typed by its table type, with fields read from the
 * formatted area and strings resolved by number. The cases cover a full set of tables, a chassis
 * table shorter than the fields its class reads, an inactive battery table at an unexpected
 * handle, and a table with a broken length.
 */
using System;
using System.Collections.Generic;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.SmbiosTables;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class SmbiosParserTests
    {
        /// <summary>
        /// SmbiosDump copies this GUID in with Guid.ToByteArray, so comparing UuidAsGuid to it
        /// checks that the parser reads the bytes back in the same order.
        /// </summary>
        private static readonly Guid Uuid = new Guid("4c4c4544-0042-3510-8052-b4c04f4e3832");

        [Fact]
        public void FindsTheTablesOfARawBufferWithTheirFields()
        {
            byte[] raw = SmbiosDump.Join(
                SmbiosDump.BiosInformation(0x0000, "Torritix Inc.", "A12", "05/04/2023"),
                SmbiosDump.SystemInformation(0x0100, "Torritix Inc.", "Latitude 7420", "D497BW1", Uuid),
                SmbiosDump.PortableBattery(22, 0x1600, "SMP", "2345", "TORRITIX 7FHHV03", 5600, 11400, "0GJKNX"),
                SmbiosDump.PortableBattery(126, 0x1601, "LGC", "99", "TORRITIX NXRKW", 4200, 7600, "0XY12Z"),
                SmbiosDump.MiscellaneousBiosFlags(0xB100, (ushort)MiscellaneousBiosFeatureEnum.AcpiWmiSupported),
                SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x7D, 0x103));

            Dictionary<int, SmbiosTable> tables = SmbiosTableParser.ParseSmbiosTables(raw);

            // The keys are compared in buffer order, so this relies on the dictionary enumerating
            // in insertion order.
            Assert.Equal(new[] { 0x0000, 0x0100, 0x1600, 0x1601, 0xB100, 0xDA00 }, tables.Keys);
            SmbiosTableBiosInformation bios = Assert.IsType<SmbiosTableBiosInformation>(tables[0x0000]);
            // These come from string numbers 1, 2 and 3, which BiosInformation puts in the vendor,
            // version and release-date fields.
            Assert.Equal(new[] { "Torritix Inc.", "A12", "05/04/2023" }, new[] { bios.Vendor, bios.BiosVersion, bios.BiosReleaseDate });
            SmbiosTableSystemInformation system = Assert.IsType<SmbiosTableSystemInformation>(tables[0x0100]);
            Assert.Equal(new[] { "Latitude 7420", "D497BW1" }, new[] { system.ProductName, system.SerialNumber });
            Assert.Equal(Uuid, system.UuidAsGuid);

            SmbiosTablePortableBattery active = Assert.IsType<SmbiosTablePortableBattery>(tables[0x1600]);
            // The chemistry byte is 2, so "LION" can only come from the SBDS chemistry string
            // (string 5). With the capacity multiplier at 1, 5600 is expected unchanged.
            Assert.Equal(new object[] { 1, true, "SMP", "2345", "TORRITIX 7FHHV03", "LION", 5600, 11400, "0GJKNX" },
                new object[] { active.BatteryNumber, active.IsActive, active.Manufacturer, active.SerialNumber, active.DeviceName,
                    active.DeviceChemistry, active.DesignCapacity, active.DesignVoltage, active.PiecePartId });
            // The same layout as type 126 at handle 0x1601 is expected as battery 2 with IsActive
            // false.
            SmbiosTablePortableBattery inactive = Assert.IsType<SmbiosTablePortableBattery>(tables[0x1601]);
            Assert.Equal(new object[] { 2, false, "LGC" }, new object[] { inactive.BatteryNumber, inactive.IsActive, inactive.Manufacturer });

            Assert.True(Assert.IsType<SmbiosTableMiscellaneousBiosFlags>(tables[0xB100]).IsFeatureSupported(MiscellaneousBiosFeatureEnum.AcpiWmiSupported));
            SmbiosTableCallingInterface calls = Assert.IsType<SmbiosTableCallingInterface>(tables[0xDA00]);
            // 0x103 sets bits 0, 1 and 8, so class 8 must be supported and class 17 must not.
            Assert.True(calls.IsClassSupported(8));
            Assert.False(calls.IsClassSupported(17));
        }

        [Fact]
        public void ChassisTableOfOlderFirmwareKeepsItsAbsentFieldsAtZero()
        {
            // The five field bytes make the length 9, ending after the asset-tag byte. Every
            // chassis field after it is absent, and the next table starts right after the strings.
            byte[] raw = SmbiosDump.Join(
                SmbiosDump.Table(3, 0x0300, new byte[] { 1, 0x09, 2, 3, 0 }, "Torritix Inc.", "1.0", "CN0123"),
                SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x7D, 0x100));

            SmbiosTableSystemEnclosureChassisType chassis = Assert.IsType<SmbiosTableSystemEnclosureChassisType>(SmbiosTableParser.ParseSmbiosTables(raw)[0x0300]);

            Assert.Equal(new object[] { "Torritix Inc.", 9, true, "1.0", "CN0123" },
                new object[] { chassis.Manufacturer, chassis.ChassisType, chassis.IsPortable, chassis.Version, chassis.SerialNumber });
            // These fields lie past the declared length, so they must read as 0 and not as bytes
            // of the following calling-interface table.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 },
                new[] { chassis.BootupState, chassis.PowerSupplyState, chassis.ThermalState, chassis.SecurityStatus, chassis.NumberOfPowerCords });
        }

        [Fact]
        public void InactiveTableOutsideTheBatteryHandlesStaysGeneric()
        {
            byte[] raw = SmbiosDump.Join(
                SmbiosDump.PortableBattery(126, 0x1400, "SMP", "1", "TORRITIX", 1, 1, "0"),
                SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x7D, 0x100));

            Dictionary<int, SmbiosTable> tables = SmbiosTableParser.ParseSmbiosTables(raw);

            // A type 126 table at handle 0x1400 must stay a plain SmbiosTable. The typed table
            // after it shows that parsing still goes on past it.
            Assert.Equal(typeof(SmbiosTable), tables[0x1400].GetType());
            Assert.IsType<SmbiosTableCallingInterface>(tables[0xDA00]);
        }

        [Fact]
        public void StopsAtACorruptTableKeepingTheTablesBefore()
        {
            byte[] corrupt = SmbiosDump.MiscellaneousBiosFlags(0xB100, 0);
            // Byte 1 is the length. 0xF0 claims far more formatted area than the 12 bytes written,
            // running into the next table.
            corrupt[1] = 0xF0;
            byte[] raw = SmbiosDump.Join(
                SmbiosDump.BiosInformation(0x0000, "Torritix Inc.", "A12", "05/04/2023"),
                SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x7D, 0x100),
                corrupt,
                SmbiosDump.SystemInformation(0x0100, "Torritix Inc.", "Latitude 7420", "D497BW1", Uuid));

            Dictionary<int, SmbiosTable> tables = SmbiosTableParser.ParseSmbiosTables(raw);

            // The system table after the corrupt one is missing too, so parsing stops there rather
            // than finding the next table again.
            Assert.Equal(new[] { 0x0000, 0xDA00 }, tables.Keys);
        }
    }
}
