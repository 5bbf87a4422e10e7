/*
 * Exercises PeakShiftProvider over a simulated BIOS. A week and a restore threshold written
 * through the provider must read back from a new provider and appear in the simulator's saved
 * configuration. A threshold outside the policy limits is refused. GetCurrentState maps a moment
 * to a state and the delay until it changes, and per-day policy values come back as policy
 * settings. The constructor gives each test an authenticated MainProvider and Dispose resets it
 * with null, so no provider state carries into the next test. Registry policy values written here
 * are removed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RegistryPath = Torritix.CommandPowerManager.Common.RegistryPath;
using Torritix.CommandPowerManager.Objects;
using Torritix.CommandPowerManager.Simulation.Bios;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Tests
{
    public class PeakShiftProviderTests : IDisposable
    {
        public PeakShiftProviderTests()
        {
            // xUnit creates a new instance of this class for each test, so this reset runs before
            // every test.
            MainProvider.Reset(ServiceGate.Authenticated());
        }

        public void Dispose()
        {
            MainProvider.Reset(null);
        }

        /// <summary>
        /// A simulator whose peak shift threshold is 50 within the limits 15..75
        /// </summary>
        private static Simulator PeakShiftSimulator(Action<PeakShiftBattConfiguration> configure = null)
        {
            // Threshold 50 lies inside 15..75, so each test starts from a valid value. configure
            // runs last and may override anything set here.
            return new Simulator(config =>
            {
                config.PeakShiftConfig.PeakShiftThreshold = 50;
                config.PeakShiftConfig.PeakShiftThresholdLower = 15;
                config.PeakShiftConfig.PeakShiftThresholdUpper = 75;
                configure?.Invoke(config.PeakShiftConfig);
            });
        }

        private static List<PeakShiftSetting> Week(PeakShiftProvider provider)
        {
            // Sunday comes first, so a day's index equals (int)its DayOfWeek. The tests index the
            // list this way.
            return new List<PeakShiftSetting> { provider.Sunday, provider.Monday, provider.Tuesday, provider.Wednesday,
                provider.Thursday, provider.Friday, provider.Saturday };
        }

        private static string[] Describe(IEnumerable<PeakShiftSetting> week)
        {
            // Builds one string per day. A disabled day reads "Day off". An enabled day lists the
            // battery start, the no-charge start or "-" when that phase is off, and the charge
            // start, all as HH:mm. Comparing these strings compares times of day without comparing
            // the dates inside the DateTimes.
            return week.Select(day => !day.IsEnabled ? day.Day + " off"
                : String.Format("{0} {1:HH:mm} {2} {3:HH:mm}", day.Day, day.OnBatteryTime,
                    day.IsPowerNoChargeEnabled ? day.OnPowerNoChargeTime.ToString("HH:mm") : "-", day.OnPowerWithChargeTime)).ToArray();
        }

        /// <summary>
        /// Times are minutes after midnight, so 18 * 60 + 30 gives 18:30. A negative
        /// onPowerNoCharge turns that phase off, and Math.Max stores 0 in its place.
        /// </summary>
        private static void Set(PeakShiftSetting day, int onBattery, int onPowerNoCharge, int onPowerWithCharge)
        {
            day.IsEnabled = true;
            day.IsPowerNoChargeEnabled = onPowerNoCharge >= 0;
            day.OnBatteryTime = DateTime.Today.AddMinutes(onBattery);
            day.OnPowerNoChargeTime = DateTime.Today.AddMinutes(Math.Max(0, onPowerNoCharge));
            day.OnPowerWithChargeTime = DateTime.Today.AddMinutes(onPowerWithCharge);
        }

        [Fact]
        public void WeekAndThresholdReadBackAndAreInTheSimulatorFile()
        {
            using (Simulator simulator = PeakShiftSimulator())
            {
                PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();
                List<PeakShiftSetting> week = Week(provider);
                // All days are disabled first, so only the three days set below are enabled.
                week.ForEach(day => day.IsEnabled = false);
                Set(week[(int)DayOfWeek.Monday], 13 * 60, 16 * 60, 18 * 60 + 30);
                // Tuesday has no no-charge phase.
                Set(week[(int)DayOfWeek.Tuesday], 12 * 60, -1, 17 * 60 + 15);
                // Saturday's times run past midnight: battery at 22:00, no charge at 02:00,
                // charging at 05:00.
                Set(week[(int)DayOfWeek.Saturday], 22 * 60, 2 * 60, 5 * 60);

                provider.ChangeSettings(week);
                provider.RestorePowerThreshold = 40;
                provider.IsActive = true;
                // A fresh authenticated service makes reread a different provider from the one
                // just edited.
                MainProvider.Reset(ServiceGate.Authenticated());
                PeakShiftProvider reread = MainProvider.GetPeakShiftProvider();

                Assert.Equal(Describe(week), Describe(Week(reread)));
                Assert.Equal(40, reread.RestorePowerThreshold);
                Assert.True(reread.IsActive);
                // Load reads back the simulator's saved file, which checks what actually reached
                // the simulated BIOS.
                PeakShiftBattConfiguration kept = simulator.Load().PeakShiftConfig;
                Assert.True(kept.PeakShiftEnabled);
                Assert.Equal(40, kept.PeakShiftThreshold);
                PSWorkingHours monday = kept.MondayWorkingHours;
                PSWorkingHours tuesday = kept.TuesdayWorkingHours;
                // The minute fields hold plain minutes here (30 for 18:30), not the quarter index
                // that TimeSetting uses.
                Assert.Equal(new[] { 13, 0, 16, 0, 18, 30 }, new[] { monday.PeakShiftBeginHour, monday.PeakShiftBeginMinutesCode,
                    monday.PeakShiftEndHour, monday.PeakShiftEndMinutesCode, monday.StartChargeHour, monday.StartChargeMinutesCode });
                // With no no-charge phase, Tuesday's peak shift ends at 17:15, exactly when
                // charging starts.
                Assert.Equal(new[] { 17, 15, 17, 15 }, new[] { tuesday.PeakShiftEndHour, tuesday.PeakShiftEndMinutesCode,
                    tuesday.StartChargeHour, tuesday.StartChargeMinutesCode });
                // Sunday was disabled through the provider and is kept with WorkingMode false.
                Assert.False(kept.SundayWorkingHours.WorkingMode);
            }
        }

        [Fact]
        public void ThresholdOutsideTheLimitsIsRefused()
        {
            using (Simulator simulator = PeakShiftSimulator())
            {
                // The policy maximum of 60 sits below the simulator's upper limit of 75. The
                // provider reports the simulator's 15 as minimum and the policy's 60 as maximum.
                string limitMax = Policy.PeakShiftValuePath(Policy.PeakShift.RestorePowerThresholdLimitMax);
                RegistryPath.SaveValue(limitMax, 60);
                try
                {
                    PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();

                    Assert.Equal(new[] { 15, 60 }, new[] { provider.RestorePowerThresholdLimitMin, provider.RestorePowerThresholdLimitMax });
                    // 65 is within the simulator's 75 but above the policy's 60. The setter
                    // throws, and the saved threshold stays at 50.
                    Assert.Throws<ArgumentOutOfRangeException>(() => provider.RestorePowerThreshold = 65);
                    Assert.Equal(50, simulator.Load().PeakShiftConfig.PeakShiftThreshold);
                }
                finally
                {
                    RegistryPath.RemoveValue(limitMax);
                }
            }
        }

        [Fact]
        public void CurrentStateFollowsTodaysWindows()
        {
            using (PeakShiftSimulator(config =>
            {
                config.PeakShiftEnabled = true;
                // On Monday the battery runs from 13:00 to 16:00, then AC without charging until
                // charging starts at 18:30.
                config.MondayWorkingHours = new PSWorkingHours
                {
                    WorkingMode = true,
                    PeakShiftBeginHour = 13,
                    PeakShiftEndHour = 16,
                    StartChargeHour = 18,
                    StartChargeMinutesCode = 30
                };
            }))
            {
                PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();
                // Midnight starting a Monday; the hours added pick one time inside each window.
                DateTime monday = new DateTime(2024, 1, 1);
                TimeSpan onBatteryDelay, onACDelay, normalDelay;

                Assert.Equal(PeakShiftState.PeakShiftOnBattery, provider.GetCurrentState(monday.AddHours(14), out onBatteryDelay));
                Assert.Equal(PeakShiftState.PeakShiftOnAC, provider.GetCurrentState(monday.AddHours(17), out onACDelay));
                Assert.Equal(PeakShiftState.NormalOperation, provider.GetCurrentState(monday.AddHours(20), out normalDelay));
                // Each delay runs to the next change. 14:00 to 16:00 is 2 hours, 17:00 to 18:30 is
                // 1.5 hours, and 20:00 plus 4 hours reaches midnight.
                Assert.Equal(new[] { TimeSpan.FromHours(2), TimeSpan.FromHours(1.5), TimeSpan.FromHours(4) }, new[] { onBatteryDelay, onACDelay, normalDelay });
            }
        }

        [Fact]
        public void WeeklyPolicyValuesAreThePolicySettings()
        {
            // OnPowerNoChargeMin is left out and reads as 0, which gives the 17:00 seen in the
            // expected string.
            Dictionary<Policy.PeakShiftSetting, int> friday = new Dictionary<Policy.PeakShiftSetting, int>
            {
                { Policy.PeakShiftSetting.OnBatteryHour, 14 },
                { Policy.PeakShiftSetting.OnBatteryMin, 15 },
                { Policy.PeakShiftSetting.OnPowerNoChargeHour, 17 },
                { Policy.PeakShiftSetting.OnPowerWithChargeHour, 20 },
                { Policy.PeakShiftSetting.OnPowerWithChargeMin, 30 }
            };
            try
            {
                foreach (KeyValuePair<Policy.PeakShiftSetting, int> value in friday)
                {
                    RegistryPath.SaveValue(Policy.PeakShiftSettingValuePath(DayOfWeek.Friday, value.Key), value.Value);
                }
                PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();

                // Policy values on any one day make IsDOWSettingsPolicySet true.
                Assert.True(provider.IsDOWSettingsPolicySet);
                // Thursday has no policy values and reads as off.
                Assert.Equal(new[] { "Friday 14:15 17:00 20:30", "Thursday off" },
                    Describe(new[] { provider.GetPolicySetting(DayOfWeek.Friday), provider.GetPolicySetting(DayOfWeek.Thursday) }));
            }
            finally
            {
                foreach (Policy.PeakShiftSetting name in friday.Keys)
                {
                    RegistryPath.RemoveValue(Policy.PeakShiftSettingValuePath(DayOfWeek.Friday, name));
                }
            }
        }
    }
}
