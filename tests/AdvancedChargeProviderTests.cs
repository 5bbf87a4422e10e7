/*
 * Tests the weekly advanced charge schedule and its on and off switch through the provider that
 * MainProvider hands out, checking both what the provider reads back and what the BIOS simulator
 * stores in its file. Each test starts with MainProvider reset to an authenticated ServiceGate,
 * and Dispose resets it to null afterwards. Week lists the provider's seven day settings, and
 * Describe turns days into strings so that whole weeks compare in one assertion. The policy test
 * writes Monday's policy values straight into the registry and removes them in a finally block,
 * because the registry is shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RegistryPath = Torritix.CommandPowerManager.Common.RegistryPath;
using Torritix.CommandPowerManager.Objects;
using Torritix.CommandPowerManager.Simulation.Bios;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;
using SimChargeMode = Torritix.CommandPowerManager.Simulation.Bios.BatteryChargeMode;

namespace Torritix.CommandPowerManager.Tests
{
    public class AdvancedChargeProviderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this reset runs before every
        /// test.
        /// </summary>
        public AdvancedChargeProviderTests()
        {
            MainProvider.Reset(ServiceGate.Authenticated());
        }

        /// <summary>
        /// xUnit calls Dispose after each test; it undoes the constructor's reset by resetting
        /// MainProvider with null.
        /// </summary>
        public void Dispose()
        {
            MainProvider.Reset(null);
        }

        /// <summary>
        /// The list starts with Sunday, so a day's index equals (int)DayOfWeek (Sunday 0, Saturday
        /// 6), which the first test relies on when it indexes the list by DayOfWeek.
        /// </summary>
        private static List<AdvancedChargeSetting> Week(AdvancedChargeProvider provider)
        {
            return new List<AdvancedChargeSetting> { provider.Sunday, provider.Monday, provider.Tuesday, provider.Wednesday,
                provider.Thursday, provider.Friday, provider.Saturday };
        }

        /// <summary>
        /// Only Day, IsEnabled and the hours and minutes of the two times are compared, e.g.
        /// "Monday 08:30-16:45" or "Sunday off"; a disabled day's times are left out.
        /// </summary>
        private static string[] Describe(IEnumerable<AdvancedChargeSetting> week)
        {
            return week.Select(day => day.IsEnabled ? String.Format("{0} {1:HH:mm}-{2:HH:mm}", day.Day, day.StartOfDayTime, day.EndOfDayTime)
                : day.Day + " off").ToArray();
        }

        [Fact]
        public void WeekSavedThroughChangeSettingsReadsBackAndIsInTheSimulatorFile()
        {
            using (Simulator simulator = new Simulator())
            {
                List<AdvancedChargeSetting> week = Week(MainProvider.GetAdvancedChargeProvider());
                foreach (AdvancedChargeSetting day in week)
                {
                    // Sunday and Wednesday are switched off and the other five days on.
                    day.IsEnabled = day.Day != DayOfWeek.Sunday && day.Day != DayOfWeek.Wednesday;
                    // The start hour grows with the day number (Monday 08:30, Tuesday 09:30, and
                    // so on), so each day's values differ and a mix-up between days would show.
                    day.StartOfDayTime = DateTime.Today.AddHours(7 + (int)day.Day).AddMinutes(30);
                    day.EndOfDayTime = DateTime.Today.AddHours(16).AddMinutes(45);
                }
                // Saturday gets 22:00 to 06:00, a span that crosses midnight.
                week[(int)DayOfWeek.Saturday].StartOfDayTime = DateTime.Today.AddHours(22);
                week[(int)DayOfWeek.Saturday].EndOfDayTime = DateTime.Today.AddHours(6);

                MainProvider.GetAdvancedChargeProvider().ChangeSettings(week);
                // Resetting again means the week compared below comes from a provider obtained
                // after the save, not from the objects just edited.
                MainProvider.Reset(ServiceGate.Authenticated());

                Assert.Equal(Describe(week), Describe(Week(MainProvider.GetAdvancedChargeProvider())));
                AdvBatteryConfiguration kept = simulator.Load().AdvBatteryConfig;
                WorkingHours monday = kept.MondayWorkingHours;
                WorkingHours saturday = kept.SaturdayWorkingHours;
                // Monday ran 08:30 to 16:45: the expected BODHour "8" and BODMinutesCode 30 are
                // the start, and WPHour "8" with WPMinutesCode 15 match the 8 h 15 min from start
                // to end.
                Assert.Equal(new object[] { true, "8", 30, "8", 15 }, new object[] { monday.WorkingMode, monday.BODHour, monday.BODMinutesCode, monday.WPHour, monday.WPMinutesCode });
                // Saturday's 22:00 to 06:00 is expected as a start of 22:00 and a WPHour of "8"
                // with 0 minutes, the 8 hours across midnight.
                Assert.Equal(new object[] { true, "22", 0, "8", 0 }, new object[] { saturday.WorkingMode, saturday.BODHour, saturday.BODMinutesCode, saturday.WPHour, saturday.WPMinutesCode });
                Assert.False(kept.SundayWorkingHours.WorkingMode);
            }
        }

        [Fact]
        public void ScheduleSavedWhileOffKeepsTheBatteriesChargeModes()
        {
            // Battery 1 gets a custom mode of 50 to 90 and battery 2 express charge, so the test
            // can see whether saving a schedule touches them.
            BatteryConfig custom = Simulator.Battery(1);
            custom.ChargeMode = SimChargeMode.CustomMode;
            custom.CustomParameters.Start = 50;
            custom.CustomParameters.Stop = 90;
            BatteryConfig express = Simulator.Battery(2);
            express.ChargeMode = SimChargeMode.ExpressCharge;
            using (Simulator simulator = new Simulator(custom, express))
            {
                AdvancedChargeProvider provider = MainProvider.GetAdvancedChargeProvider();
                AdvancedChargeSetting monday = provider.Monday;
                monday.IsEnabled = true;

                // Only Monday is passed, and IsActive is never set in this test.
                provider.ChangeSettings(new List<AdvancedChargeSetting> { monday });

                List<BatteryConfig> kept = simulator.Load().Batteries.Items;
                // Both batteries are expected to keep their modes and custom levels while Monday's
                // schedule is still stored.
                Assert.Equal(new object[] { SimChargeMode.CustomMode, 50, 90, SimChargeMode.ExpressCharge },
                    new object[] { kept[0].ChargeMode, kept[0].CustomParameters.Start, kept[0].CustomParameters.Stop, kept[1].ChargeMode });
                Assert.True(simulator.Load().AdvBatteryConfig.MondayWorkingHours.WorkingMode);
            }
        }

        [Fact]
        public void SwitchingOnAndOffReachesTheSimulatorBatteries()
        {
            using (Simulator simulator = new Simulator())
            {
                AdvancedChargeProvider provider = MainProvider.GetAdvancedChargeProvider();

                // Switching on is expected to put every simulated battery in AdvancedChargingMode,
                // and switching off to put them back in StandardCharge.
                provider.IsActive = true;
                Assert.True(provider.IsActive);
                Assert.All(simulator.Load().Batteries.Items, battery => Assert.Equal(SimChargeMode.AdvancedChargingMode, battery.ChargeMode));

                provider.IsActive = false;
                Assert.False(provider.IsActive);
                Assert.All(simulator.Load().Batteries.Items, battery => Assert.Equal(SimChargeMode.StandardCharge, battery.ChargeMode));
            }
        }

        [Fact]
        public void WeeklyPolicyValuesAreThePolicySettings()
        {
            // No simulator is used here; the policy values are read from the registry.
            AdvancedChargeProvider provider = MainProvider.GetAdvancedChargeProvider();
            // The two checks make sure no enablement policy, on or off, is set before the test
            // writes its own values.
            Assert.NotEqual((int)Policy.FeatureEnablement.POLICY_ON, provider.GetACFeatureEnablementPolicyValue());
            Assert.NotEqual((int)Policy.FeatureEnablement.POLICY_OFF, provider.GetACFeatureEnablementPolicyValue());

            Dictionary<Policy.AdvancedChargeSetting, int> monday = new Dictionary<Policy.AdvancedChargeSetting, int>
            {
                { Policy.AdvancedChargeSetting.StartOfDayHour, 6 },
                { Policy.AdvancedChargeSetting.StartOfDayMin, 45 },
                { Policy.AdvancedChargeSetting.EndOfDayHour, 15 },
                { Policy.AdvancedChargeSetting.EndOfDayMin, 0 }
            };
            try
            {
                foreach (KeyValuePair<Policy.AdvancedChargeSetting, int> value in monday)
                {
                    // Writes Monday's four policy values; Tuesday gets none.
                    RegistryPath.SaveValue(Policy.AdvancedChargeSettingValuePath(DayOfWeek.Monday, value.Key), value.Value);
                }

                // With Monday's values set, the provider is expected to report the day-of-week
                // policy and be read-only, while Tuesday, having no values, reads as off.
                Assert.True(provider.IsDOWSettingsPolicySet);
                Assert.True(provider.IsReadOnly);
                Assert.Equal(new[] { "Monday 06:45-15:00", "Tuesday off" },
                    Describe(new[] { provider.GetPolicySetting(DayOfWeek.Monday), provider.GetPolicySetting(DayOfWeek.Tuesday) }));
            }
            finally
            {
                // Runs even when an assertion fails, so the values never stay behind for later
                // tests.
                foreach (Policy.AdvancedChargeSetting name in monday.Keys)
                {
                    RegistryPath.RemoveValue(Policy.AdvancedChargeSettingValuePath(DayOfWeek.Monday, name));
                }
            }
        }
    }
}
