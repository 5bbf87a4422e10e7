/*
 * Checks the conversions between raw BIOS structures and their typed objects. These are
 * TimeSetting's one-byte packing of hour and quarter hour, PeakShift.ToStruct, and how
 * BatteryProperty and BatteryHealth read an answer buffer. That reading includes a nonzero error
 * code and an argument offset near the end of the buffer. Buffers are built with
 * ByteMapper.StructToBytes, so fields sit where the marshalled structure puts them.
 */
using System;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Utilities;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class DecoderTests
    {
        [Fact]
        public void TimeSettingPacksHoursAndQuarterHoursIntoOneByte()
        {
            // TimeSetting converts implicitly from an "HH:mm" string.
            TimeSetting time = "21:50";

            // The hour sits above the two low bits, which hold the quarter index. 50 minutes
            // truncates to quarter 3, so 21:50 packs to (21 << 2) | 3 = 87.
            Assert.Equal((21 << 2) | 3, time.ToByte());
            // Decoding 87 gives 21:45, so minutes between quarters are lost rather than rounded
            // up.
            Assert.Equal("21:45", new TimeSetting(time.ToByte()).ToString());
            // A string that is not in HH:mm form parses to midnight rather than throwing.
            Assert.Equal("00:00", ((TimeSetting)"9h30").ToString());
        }

        [Fact]
        public void PeakShiftToStructCarriesVersionSizeAndDailyTimes()
        {
            PeakShift schedule = new PeakShift();
            // DailySettings is indexed by DayOfWeek. Only Saturday's charge time changes, and the
            // other days keep the defaults of a new PeakShift.
            schedule.DailySettings[DayOfWeek.Saturday].ChargeTime = "06:15";

            DA_CALL_PEAK_SHIFT_CONFIGURATION config = schedule.ToStruct();

            // The version and the 32-byte size are filled in by ToStruct itself, not taken from
            // the schedule.
            Assert.Equal(0x30313030u, config.Version);
            Assert.Equal(32u, config.BSize);
            // 06:15 packs to (6 << 2) | 1 = 25.
            Assert.Equal((6 << 2) | 1, config.SaturdayChargeTime);
        }

        [Fact]
        public void BatteryPropertyKeepsTheErrorCodeAndDecodesNothingElse()
        {
            // cbRes1 carries the BIOS error code, and the other fields hold values that would
            // decode to something if read.
            byte[] buffer = ByteMapper.StructToBytes(new DA_CALL_BATTERY_PROPERTY_HEADER
            {
                cbRes1 = (uint)ErrorEnum.InterfaceFunctionNotSupported,
                CurrentChargeMode = (byte)BatteryChargingModeEnum.Custom,
                BatteryCapability = 0x7F
            });

            BatteryProperty property = new BatteryProperty(buffer);

            Assert.Equal(ErrorEnum.InterfaceFunctionNotSupported, property.Error);
            // With a nonzero error the decoder leaves the mode Unknown and the capability false,
            // even though the bytes say Custom and 0x7F.
            Assert.Equal(BatteryChargingModeEnum.Unknown, property.CurrentChargingMode);
            Assert.False(property.SupportsCustomChargingMode);
        }

        [Fact]
        public void BatteryPropertyRefusesAnAdvancedScheduleOutsideTheBuffer()
        {
            // The header is copied into a 1024-byte buffer. cbArg2 places the advanced schedule at
            // offset 1000, close to the end.
            byte[] buffer = new byte[1024];
            ByteMapper.StructToBytes(new DA_CALL_BATTERY_PROPERTY_HEADER
            {
                CurrentChargeMode = (byte)BatteryChargingModeEnum.AdvancedCharge,
                BatteryCapability = (uint)BatteryInformationBitMasks.AdvancedChargeMode,
                cbArg2 = 1000
            }).CopyTo(buffer, 0);

            BatteryProperty property = new BatteryProperty(buffer);

            // The decoder reports InvalidInterfaceBuffer for that offset and leaves
            // AdvancedChargeMode null.
            Assert.Equal(ErrorEnum.InvalidInterfaceBuffer, property.Error);
            Assert.Null(property.AdvancedChargeMode);
        }

        [Fact]
        public void BatteryHealthDecodesStatusFlagsAndRemainingTime()
        {
            // Each uint is assembled from bytes with BitConverter, so the array order is the
            // field's byte order in memory. For cbRes2 that order is status, AC line, a flags byte
            // and the failure code.
            DA_CALL_STANDARD_INTERFACE answer = new DA_CALL_STANDARD_INTERFACE
            {
                cbRes2 = BitConverter.ToUInt32(new byte[] { (byte)BatteryStatusEnum.Charging, (byte)AcLineStatusEnum.OnLine, 0x03, (byte)BatteryFailureCodeEnum.CellImbalance }, 0),
                cbRes3 = BitConverter.ToUInt32(new byte[] { 80, 0x08, (byte)BatteryHealthEnum.Caution2, 60 }, 0),
                cbRes4 = 0x8000 | 95
            };

            BatteryHealth health = new BatteryHealth(ByteMapper.StructToBytes(answer));

            Assert.Equal(BatteryStatusEnum.Charging, health.Status);
            Assert.Equal(AcLineStatusEnum.OnLine, health.AcLineStatus);
            Assert.True(health.FailureInformationAvailable);
            Assert.Equal(BatteryFailureCodeEnum.CellImbalance, health.FailureInformation);
            Assert.True(health.FlagCharging);
            Assert.Equal(BatteryHealthEnum.Caution2, health.HealthInformation);
            Assert.Equal(BatteryChargeTimeUnitEnum.Minutes, health.ChargeTimeUnit);
            Assert.Equal(95, health.ChargeTimeRemaining);
            Assert.False(health.BatteryLifeUnknown);
        }
    }
}
