using System;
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
        private static readonly int HeaderSize = Marshal.SizeOf(typeof(DA_CALL_STANDARD_INTERFACE));

        /// <summary>
        /// Runs a call in a buffer of the interface's size: the request header at 0, an argument block after it
        /// </summary>
        private static byte[] Call<T>(DataAbstractor bios, T request, byte[] argument = null) where T : struct
        {
            WmiDescriptor descriptor = bios.Initialize();
            byte[] buffer = new byte[descriptor.BufferLength];
            ByteMapper.StructToBytes(request).CopyTo(buffer, 0);
            argument?.CopyTo(buffer, HeaderSize);
            Assert.True(bios.ExecuteDACommand(descriptor, ref buffer));
            return buffer;
        }

        private static byte[] GetInfoEx(DataAbstractor bios, BatteryInfoExEnum command, byte battery = 1)
        {
            return Call(bios, new DA_CALL_BATTERY_PROPERTY_HEADER
            {
                Class = BatteryClass,
                Selector = GetBatteryInfoEx,
                Command = (byte)command,
                BatteryNumber = battery,
                cbArg2 = (uint)HeaderSize
            });
        }

        private static DA_CALL_CHARGE_MODE_HEADER ChargeMode(BatteryChargingModeEnum mode)
        {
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
        public void ChargeModeIsSetReadBackAndKeptInTheFile()
        {
            using (Simulator simulator = new Simulator())
            {
                DataAbstractor bios = new DataAbstractor();
                DA_CALL_CHARGE_MODE_HEADER request = ChargeMode(BatteryChargingModeEnum.Custom);
                request.StartChargingLimit = 60;
                request.StopChargingLimit = 90;

                byte[] answer = Call(bios, request);
                BatteryProperty property = new BatteryProperty(GetInfoEx(bios, BatteryInfoExEnum.BatteryProperty));

                Assert.Equal(0u, ByteMapper.BytesToStruct<DA_CALL_CHARGE_MODE_HEADER>(answer, 0).cbRes1);
                Assert.Equal(BatteryChargingModeEnum.Custom, property.CurrentChargingMode);
                Assert.Equal(60, property.CurrentStartChargingLimit);
                Assert.Equal(90, property.CurrentStopChargingLimit);
                BatteryConfig kept = simulator.Load().Batteries.items[0];
                Assert.Equal(BatteryChargeMode.CustomMode, kept.ChargeMode);
                Assert.Equal(60, kept.CustomParameters.Start);
                Assert.Equal(90, kept.CustomParameters.Stop);
                Assert.Equal(BatteryChargeMode.StandardCharge, simulator.Load().Batteries.items[1].ChargeMode);
            }
        }

        [Fact]
        public void AdvancedChargeScheduleIsSetReadBackAndKeptInTheFile()
        {
            using (Simulator simulator = new Simulator(config => config.AdvBatteryConfig.Enabled = true))
            {
                DataAbstractor bios = new DataAbstractor();
                AdvancedChargeMode schedule = new AdvancedChargeMode();
                schedule.DailySettings[DayOfWeek.Monday].BeginningOfDay = "07:30";
                schedule.DailySettings[DayOfWeek.Monday].WorkPeriod = "09:00";

                Call(bios, ChargeMode(BatteryChargingModeEnum.AdvancedCharge), ByteMapper.StructToBytes(schedule.ToStruct()));
                BatteryProperty property = new BatteryProperty(GetInfoEx(bios, BatteryInfoExEnum.BatteryProperty));

                Assert.Equal(BatteryChargingModeEnum.AdvancedCharge, property.CurrentChargingMode);
                Assert.Equal("07:30", property.AdvancedChargeMode.DailySettings[DayOfWeek.Monday].BeginningOfDay.ToString());
                Assert.Equal("09:00", property.AdvancedChargeMode.DailySettings[DayOfWeek.Monday].WorkPeriod.ToString());
                Assert.Equal("00:00", property.AdvancedChargeMode.DailySettings[DayOfWeek.Sunday].BeginningOfDay.ToString());
                BiosSimulationConfig kept = simulator.Load();
                Assert.Equal(BatteryChargeMode.AdvancedChargingMode, kept.Batteries.items[0].ChargeMode);
                WorkingHours monday = kept.AdvBatteryConfig.MondayWorkingHours;
                Assert.True(monday.WorkingMode);
                Assert.Equal(new object[] { "7", 30, "9", 0 }, new object[] { monday.BODHour, monday.BODMinuteshCode, monday.WPHour, monday.WPMinuteshCode });
                Assert.False(kept.AdvBatteryConfig.SundayWorkingHours.WorkingMode);
            }
        }

        [Fact]
        public void AdvancedChargeNeedsTheEnableToken()
        {
            using (Simulator simulator = new Simulator())
            {
                DataAbstractor bios = new DataAbstractor();

                Call(bios, ChargeMode(BatteryChargingModeEnum.AdvancedCharge), ByteMapper.StructToBytes(new AdvancedChargeMode().ToStruct()));
                Assert.Equal(BatteryChargeMode.StandardCharge, simulator.Load().Batteries.items[0].ChargeMode);

                byte[] answer = Call(bios, new DA_CALL_STANDARD_INTERFACE { Class = 1, Selector = 0, cbArg1 = 0x375, cbRes1 = uint.MaxValue });

                Assert.Equal(0u, ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(answer, 0).cbRes1);
                BiosSimulationConfig kept = simulator.Load();
                Assert.True(kept.AdvBatteryConfig.Enabled);
                Assert.All(kept.Batteries.items, battery => Assert.Equal(BatteryChargeMode.AdvancedChargingMode, battery.ChargeMode));
            }
        }

        [Fact]
        public void PeakShiftScheduleIsSetReadBackAndKeptInTheFile()
        {
            using (Simulator simulator = new Simulator())
            {
                DataAbstractor bios = new DataAbstractor();
                PeakShift schedule = new PeakShift();
                schedule.DailySettings[DayOfWeek.Tuesday].StartTime = "10:00";
                schedule.DailySettings[DayOfWeek.Tuesday].EndTime = "14:15";
                schedule.DailySettings[DayOfWeek.Tuesday].ChargeTime = "16:45";
                DA_CALL_PEAK_SHIFT_SET_HEADER request = new DA_CALL_PEAK_SHIFT_SET_HEADER
                {
                    Class = BatteryClass,
                    Selector = SetBatteryInfoEx,
                    cbArg1 = (uint)BatteryChargeSettingEnum.PeakShift,
                    Enable = 1,
                    NewThreshold = 40,
                    BufferLocation = (uint)HeaderSize,
                    cbRes1 = uint.MaxValue
                };

                byte[] answer = Call(bios, request, ByteMapper.StructToBytes(schedule.ToStruct()));
                PeakShift readBack = new PeakShift(GetInfoEx(bios, BatteryInfoExEnum.PeakShift));

                Assert.Equal(0u, ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_SET_HEADER>(answer, 0).cbRes1);
                Assert.Equal(ErrorEnum.NoError, readBack.Error);
                Assert.True(readBack.PeakShiftEnabled);
                Assert.Equal(40, readBack.BatteryThreshold);
                Assert.Equal("01.00", readBack.Version);
                Assert.Equal(schedule.DailySettings[DayOfWeek.Tuesday].ToString(), readBack.DailySettings[DayOfWeek.Tuesday].ToString());
                Assert.Equal("00:00", readBack.DailySettings[DayOfWeek.Sunday].StartTime.ToString());
                PeakShiftBattConfiguration kept = simulator.Load().PeakShiftConfig;
                Assert.True(kept.PeakShiftEnabled);
                Assert.Equal(40, kept.PeakShiftThreshold);
                PSWorkingHours tuesday = kept.TuesdayWorkingHours;
                Assert.Equal(new[] { 10, 0, 14, 15, 16, 45 }, new[] { tuesday.PeakShiftBeginHour, tuesday.PeakShiftBeginMinutesCode,
                    tuesday.PeakShiftEndHour, tuesday.PeakShiftEndMinutesCode, tuesday.StartChargeHour, tuesday.StartChargeMinutesCode });
            }
        }

        [Fact]
        public void SecondBatteryInformationIsServed()
        {
            BatteryConfig second = Simulator.Battery(2);
            second.Health = BatteryHealthState.Caution1;
            second.HealthPercentage = 70;
            using (new Simulator(Simulator.Battery(1), second))
            {
                byte[] answer = Call(new DataAbstractor(), new DA_CALL_BATTERY_INFORMATION_HEADER { Class = BatteryClass, BatteryNumber = 2, cbRes1 = uint.MaxValue });
                BatteryHealth health = new BatteryHealth(answer);

                Assert.Equal(ErrorEnum.NoError, health.Error);
                Assert.Equal(BatteryHealthEnum.Caution1, health.HealthInformation);
                Assert.Equal(70, health.HealthAsPercentage);
            }
        }

        [Fact]
        public void InterfaceRefusesClassesAndSelectorsOutsideTheWhitelist()
        {
            WmiDescriptor descriptor = new BiosSimulation().GetWmiDescriptor();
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

            Assert.True(refused(9, 0));
            Assert.True(refused(BatteryClass, 0x20));
            Assert.False(refused(1, 0));
            Assert.False(refused(BatteryClass, 2));
            Assert.False(refused(BatteryClass, GetBatteryInfoEx));
            Assert.False(refused(BatteryClass, SetBatteryInfoEx));
            Assert.False(refused(17, 0x13));
        }
    }
}
