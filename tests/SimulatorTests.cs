/*
 * Drives the BIOS simulator through DataAbstractor and DAInterface with hand-built request
 * buffers. Advanced charge takes effect only after an enable call, and advanced charge answers
 * point to their schedule. A changed simulator file holding no configuration leaves the loaded one
 * answering. The interface accepts only some class and selector pairs, and XmlSerialized can save
 * over a file this process still holds open for reading. Call lays out each request the same way,
 * with the header at offset 0 and any argument block at HeaderSize.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.DataAbstraction;
using Torritix.CommandPowerManager.Simulation.Bios;
using Torritix.CommandPowerManager.Utilities;
using Torritix.CommandPowerManager.Wmi;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class SimulatorTests
    {
        private const ushort BatteryClass = 8;
        private const ushort GetBatteryInfoEx = 0x12;
        private const ushort SetBatteryInfoEx = 0x13;
        /// <summary>
        /// This is the marshalled size of the standard header. Argument blocks start here, and
        /// ChargeMode's cbArg3 points at this offset.
        /// </summary>
        private static readonly int HeaderSize = Marshal.SizeOf(typeof(DA_CALL_STANDARD_INTERFACE));

        /// <summary>
        /// Runs a call in a buffer of the interface's size: the request header at 0, an argument block after it
        /// </summary>
        private static byte[] Call<T>(DataAbstractor bios, T request, byte[] argument = null) where T : struct
        {
            // Initialize returns the descriptor whose BufferLength sizes the request buffer.
            WmiDescriptor descriptor = bios.Initialize();
            byte[] buffer = new byte[descriptor.BufferLength];
            ByteMapper.StructToBytes(request).CopyTo(buffer, 0);
            argument?.CopyTo(buffer, HeaderSize);
            // The assertion covers only the call's own success. The BIOS error code is left in
            // cbRes1 of the returned buffer for the test to check.
            Assert.True(bios.ExecuteDACommand(descriptor, ref buffer));
            return buffer;
        }

        private static DA_CALL_CHARGE_MODE_HEADER ChargeMode(BatteryChargingModeEnum mode)
        {
            // cbArg3 points at HeaderSize, where Call copies the argument block. cbRes1 starts at
            // uint.MaxValue, so a zero read afterwards was written by the simulator.
            return new DA_CALL_CHARGE_MODE_HEADER
            {
                Class = BatteryClass,
                Selector = SetBatteryInfoEx,
                BatteryNumber = 1,
                ChargeMode = (byte)mode,
                cbArg3 = (uint)HeaderSize,
                cbRes1 = uint.MaxValue
            };
        }

        [Fact]
        public void AdvancedChargeNeedsTheEnableToken()
        {
            using (Simulator simulator = new Simulator())
            {
                DataAbstractor bios = new DataAbstractor();

                // Without the enable call, the request to switch to advanced charge leaves battery
                // 1 in standard charge.
                Call(bios, ChargeMode(BatteryChargingModeEnum.AdvancedCharge), ByteMapper.StructToBytes(new AdvancedChargeMode().ToStruct()));
                Assert.Equal(BatteryChargeMode.StandardCharge, simulator.Load().Batteries.Items[0].ChargeMode);

                // The expected outcome of this standard class-1 call is error 0, the advanced
                // configuration enabled and every battery in advanced mode.
                byte[] answer = Call(bios, new DA_CALL_STANDARD_INTERFACE { Class = 1, Selector = 0, cbArg1 = 0x375, cbRes1 = uint.MaxValue });

                Assert.Equal(0u, ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(answer, 0).cbRes1);
                BiosSimulationConfig kept = simulator.Load();
                Assert.True(kept.AdvBatteryConfig.Enabled);
                Assert.All(kept.Batteries.Items, battery => Assert.Equal(BatteryChargeMode.AdvancedChargingMode, battery.ChargeMode));
            }
        }

        [Fact]
        public void AdvancedChargeAnswersPointAtTheirSchedule()
        {
            // The battery starts in advanced mode and the configuration starts enabled, so no
            // enable call is needed.
            BatteryConfig battery = Simulator.Battery(1);
            battery.ChargeMode = BatteryChargeMode.AdvancedChargingMode;
            using (new Simulator(config => config.AdvBatteryConfig.Enabled = true, battery))
            {
                DataAbstractor bios = new DataAbstractor();
                // Both commands must answer with the same layout.
                foreach (BatteryInfoExEnum command in new[] { BatteryInfoExEnum.BatteryChargingMode, BatteryInfoExEnum.BatteryProperty })
                {
                    DA_CALL_BATTERY_PROPERTY_HEADER answer = ByteMapper.BytesToStruct<DA_CALL_BATTERY_PROPERTY_HEADER>(Call(bios,
                        new DA_CALL_BATTERY_PROPERTY_HEADER { Class = BatteryClass, Selector = GetBatteryInfoEx, Command = (byte)command, BatteryNumber = 1, cbRes1 = uint.MaxValue }), 0);

                    // The expected answer has no error, an offset equal to the header size so the
                    // schedule follows the header, attribute 0x100, and the length of the advanced
                    // charge configuration structure.
                    Assert.Equal(new uint[] { 0, (uint)Marshal.SizeOf(answer), 0x100, (uint)Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION)) },
                        new[] { answer.cbRes1, answer.cbArg2, answer.ArgAttrib, answer.BLength });
                }
            }
        }

        [Fact]
        public void ChangedFileThatHoldsNoConfigurationKeepsTheOneInUse()
        {
            using (Simulator simulator = new Simulator())
            {
                // A new BiosSimulation made while the Simulator is alive sees simulation mode
                // switched on.
                BiosSimulation simulation = new BiosSimulation();
                Assert.True(simulation.BiosSimulationMode);
                string folder = Path.GetDirectoryName(simulator.FilePath);
                // A root element marked xsi:nil deserializes to no configuration at all.
                File.WriteAllText(Path.Combine(folder, "Changed.xml"), "<Configuration xsi:nil=\"true\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" />");

                // The handler is private, so reflection calls it directly with a Changed event for
                // the new file instead of waiting for a file watcher.
                typeof(BiosSimulation).GetMethod("OnSimCfgDataFileChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(simulation, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Changed, folder, "Changed.xml") });

                byte[] buffer = new byte[simulation.GetWmiDescriptor().BufferLength];
                ByteMapper.StructToBytes(new DA_CALL_BATTERY_INFORMATION_HEADER { Class = BatteryClass, BatteryNumber = 2, cbRes1 = uint.MaxValue }).CopyTo(buffer, 0);
                // Battery 2 still answers with error 0 afterwards, so the configuration loaded
                // before stayed in use.
                Assert.True(simulation.SimulateBios(ref buffer));
                Assert.Equal(0u, ByteMapper.BytesToStruct<DA_CALL_BATTERY_INFORMATION_HEADER>(buffer, 0).cbRes1);
            }
        }

        [Fact]
        public void InterfaceRefusesClassesAndSelectorsOutsideTheWhitelist()
        {
            // Only the descriptor is needed, and no Simulator is created for this test.
            WmiDescriptor descriptor = new BiosSimulation().GetWmiDescriptor();
            // A pair counts as refused only when the call fails and the log holds that entry. A
            // call that fails for another reason is therefore not counted.
            Func<ushort, ushort, bool> refused = (callClass, selector) =>
            {
                byte[] buffer = new byte[descriptor.BufferLength];
                ByteMapper.StructToBytes(new DA_CALL_STANDARD_INTERFACE { Class = callClass, Selector = selector }).CopyTo(buffer, 0);
                using (LogCapture log = new LogCapture())
                {
                    bool done = DAInterface.ExecuteDACommand(descriptor, ref buffer);
                    return !done && log.Logged("SMB-EI07");
                }
            };

            // Class 9 and battery selector 0x20 must be refused. The other pairs below must pass
            // this check.
            Assert.True(refused(9, 0));
            Assert.True(refused(BatteryClass, 0x20));
            Assert.False(refused(1, 0));
            Assert.False(refused(BatteryClass, 2));
            Assert.False(refused(BatteryClass, GetBatteryInfoEx));
            Assert.False(refused(BatteryClass, SetBatteryInfoEx));
            Assert.False(refused(17, 0x13));
        }

        /// <summary>
        /// Kept in a file that the same process opens for reading while it is being saved, as the
        /// simulator's file is read by the second simulator and the service client
        /// </summary>
        public class ReadWhileSaved : XmlSerialized
        {
            /// <summary>
            /// The fields are static because XmlSerializer creates instances itself and the test
            /// must reach the handle afterwards.
            /// </summary>
            internal static string Path;
            internal static FileStream Reader;

            public string Value
            {
                get
                {
                    // The getter runs while the object is serialized. The first save opens a
                    // shared read handle and keeps it, so every later save writes over a file this
                    // process is reading.
                    Reader = Reader ?? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    return "saved";
                }
                // The empty setter makes Value read/write, which XmlSerializer needs before it
                // will include the property.
                set
                {
                }
            }
        }

        [Fact]
        public void FileIsSavedAgainWhileTheProcessStillReadsIt()
        {
            ReadWhileSaved.Path = System.IO.Path.GetTempFileName();
            try
            {
                new ReadWhileSaved().SaveToFile(ReadWhileSaved.Path);
                // The second save happens while Reader still holds the file open.
                new ReadWhileSaved().SaveToFile(ReadWhileSaved.Path);

                // Value always returns "saved", so this checks that the file written over an open
                // reader still loads.
                Assert.Equal("saved", XmlSerialized.LoadFromFile<ReadWhileSaved>(ReadWhileSaved.Path).Value);
            }
            finally
            {
                // Reader is closed before the temporary file is deleted.
                ReadWhileSaved.Reader?.Dispose();
                File.Delete(ReadWhileSaved.Path);
            }
        }
    }
}
