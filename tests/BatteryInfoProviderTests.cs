/*
 * Tests the battery information read from a simulated system with two batteries: the values
 * reported for each battery and for the system, saving a custom charge mode into the simulator's
 * file, the limits a custom mode accepts, and a policy that enforces one mode and withholds
 * another. TwoBatteries builds that system, in which battery 2 has a permanent failure and the
 * platform state gives the system and each battery a charge level. Each test disposes the
 * SimulatedSystem at the end of its using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommandPowerManager.Objects;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Tests
{
    public class BatteryInfoProviderTests
    {
        /// <summary>
        /// Battery 2 gets a permanent failure and Caution1 health; the platform list gives battery
        /// 1 serial 1001, 80% and charging, battery 2 serial 1002 and 35%, and the system 57% on
        /// battery power.
        /// </summary>
        private static SimulatedSystem TwoBatteries()
        {
            Sim.BatteryConfig failing = Simulator.Battery(2);
            failing.PermanentFailure = Sim.PermanentFailureCode.CellImbalance;
            failing.Health = Sim.BatteryHealthState.Caution1;
            return new SimulatedSystem(true, config =>
            {
                config.PlatformStateInfo.SystemChargeLevel = 57;
                config.PlatformStateInfo.IsSystemPluggedIn = false;
                config.PlatformStateInfo.PlatformBatteryList.Add(new Sim.PlatformBatteryInfo { Id = 1, SerialNumber = 1001, ChargeLevel = 80, IsCharging = true });
                config.PlatformStateInfo.PlatformBatteryList.Add(new Sim.PlatformBatteryInfo { Id = 2, SerialNumber = 1002, ChargeLevel = 35 });
            }, Simulator.Battery(1), failing);
        }

        /// <summary>
        /// Single throws unless the battery offers exactly one Custom option.
        /// </summary>
        private static CustomChargeModeOption CustomOption(BatteryInfo battery)
        {
            return (CustomChargeModeOption)battery.ChargeModeOptions.Single(option => option.Value == BatteryChargeMode.Custom);
        }

        [Fact]
        public void BatteriesComeBackWithTheirValues()
        {
            using (TwoBatteries())
            {
                BatteryInfoProvider provider = MainProvider.GetBatteryInfoProvider();
                List<BatteryInfo> batteries = provider.BatteryInformation;

                Assert.Equal(2, provider.BatteryCount);
                // BiosId follows the simulator's Ids, in order.
                Assert.Equal(new[] { 1, 2 }, batteries.Select(battery => battery.BiosId));
                BatteryInfo first = batteries[0];
                // Serial number, charge level and charging come from the platform list: "1001", 80
                // and true.
                Assert.Equal(new object[] { "Sanyo", "1001", "0ABC12", BatteryHealthState.Excellent, BatteryConnection.Primary, 80, true, true },
                    new object[] { first.Manufacturer, first.SerialNumber, first.PiecePartId, first.Health, first.Connection, first.ChargeLevel, first.IsCharging, first.IsTorritixBattery });
                Assert.Equal(BatteryChargeMode.Standard, first.ChargeMode.Value);
                Assert.Equal(BatteryChargeModeModifyFlag.Modifiable, first.ChargeModeModifyState);
                Assert.Equal(new[] { BatteryChargeMode.Standard, BatteryChargeMode.ExpressCharge, BatteryChargeMode.Custom }, first.ChargeModeOptions.Select(option => option.Value).ToArray());
                BatteryInfo second = batteries[1];
                // Battery 2, with its permanent failure, is expected to read NoOrFaultyBattery
                // rather than its simulated Caution1 health.
                Assert.Equal(new object[] { "LGC", BatteryHealthState.NoOrFaultyBattery, BatteryConnection.Slice, 35, false },
                    new object[] { second.Manufacturer, second.Health, second.Connection, second.ChargeLevel, second.IsCharging });
                // System values from the platform state: 57%, not plugged in, a battery connected.
                Assert.Equal(new object[] { 57, false, true }, new object[] { provider.SystemChargeLevel, provider.IsSystemPluggedIn, provider.IsBatteryConnected });
            }
        }

        [Fact]
        public void SavedCustomChargeModeIsInTheSimulatorFile()
        {
            using (SimulatedSystem system = TwoBatteries())
            {
                BatteryInfo battery = MainProvider.GetBatteryInfoProvider().BatteryInformation[0];
                CustomChargeModeOption option = CustomOption(battery);
                // Stop is set before Start, because Start is refused above Stop minus DeadBand;
                // raising Stop to 90 first keeps a Start of 50 within range.
                option.Stop = 90;
                option.Start = 50;

                // Saving writes battery 1's mode and levels to the simulator file and to the
                // battery's ChargeMode; battery 2 is expected to stay on StandardCharge.
                battery.SaveBatteryChargeMode(option);

                Sim.BatteryConfig saved = system.Simulator.Load().Batteries.Items.Single(b => b.Id == 1);
                Assert.Equal(Sim.BatteryChargeMode.CustomMode, saved.ChargeMode);
                Assert.Equal(new[] { 50, 90 }, new[] { saved.CustomParameters.Start, saved.CustomParameters.Stop });
                CustomChargeModeOption inForce = (CustomChargeModeOption)battery.ChargeMode;
                Assert.Equal(new[] { 50, 90 }, new[] { inForce.Start, inForce.Stop });
                Assert.Equal(Sim.BatteryChargeMode.StandardCharge, system.Simulator.Load().Batteries.Items.Single(b => b.Id == 2).ChargeMode);
            }
        }

        [Fact]
        public void CustomLevelsOutsideTheOptionsLimitsAreRefused()
        {
            using (TwoBatteries())
            {
                CustomChargeModeOption option = CustomOption(MainProvider.GetBatteryInfoProvider().BatteryInformation[0]);
                // With Stop at 90, each refused set lies one past a limit: Start below Minimum or
                // above 90 minus DeadBand, Stop above Maximum or less than DeadBand above Start.
                option.Stop = 90;

                Assert.Throws<ArgumentOutOfRangeException>(() => option.Start = option.Minimum - 1);
                Assert.Throws<ArgumentOutOfRangeException>(() => option.Start = 90 - option.DeadBand + 1);
                Assert.Throws<ArgumentOutOfRangeException>(() => option.Stop = option.Maximum + 1);
                Assert.Throws<ArgumentOutOfRangeException>(() => option.Stop = option.Start + option.DeadBand - 1);
                // Refused sets change nothing, so Start still reads 50 and Stop 90.
                Assert.Equal(new[] { 50, 90 }, new[] { option.Start, option.Stop });
            }
        }

        [Fact]
        public void BatteryPolicyEnforcesAModeAndWithholdsRestrictedModes()
        {
            using (SimulatedSystem system = TwoBatteries())
            {
                // Turns the battery settings group policy on, enforces Custom from 60 to 80 and
                // restricts express charge.
                system.SetPolicy(Policy.BatterySettingsGroup, 1);
                system.SetPolicy(Policy.ChargeModeSetting, (int)BatteryChargeMode.Custom);
                system.SetPolicy(Policy.CustomChargeStart, 60);
                system.SetPolicy(Policy.CustomChargeStop, 80);
                system.SetPolicy(String.Format(Policy.BatteryInfoValueFormat, Policy.RestrictedBatteryChargeModeRegNames.RestrictChargeModeExpress), 1);
                BatteryInfoProvider provider = MainProvider.GetBatteryInfoProvider();

                CustomChargeModeOption enforced = (CustomChargeModeOption)provider.PolicyEnforcedChargeMode;
                BatteryInfo battery = provider.BatteryInformation[0];

                // The provider is expected to be read-only, the battery RestrictiveByPolicy, and
                // ExpressCharge dropped from its options.
                Assert.True(provider.IsReadOnly);
                Assert.Equal(new[] { 60, 80 }, new[] { enforced.Start, enforced.Stop });
                Assert.Equal(BatteryChargeModeModifyFlag.RestrictiveByPolicy, battery.ChargeModeModifyState);
                Assert.Equal(new[] { BatteryChargeMode.Standard, BatteryChargeMode.Custom }, battery.ChargeModeOptions.Select(option => option.Value).ToArray());
            }
        }
    }
}
