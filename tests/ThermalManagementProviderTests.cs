/*
 * Drives ThermalManagementProvider, taken from MainProvider after a reset with an authenticated
 * ComponentService, against a BIOS simulator file. Changes are checked by reading the simulator's
 * saved file back. Each Simulator must exist before MainProvider.Reset, because the simulation
 * setting is read once. Policy and plan registry values are removed in finally blocks, and Dispose
 * clears MainProvider after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Objects;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// Thermal modes, their policies and the power scheme, on the BIOS simulator behind the gate
    /// </summary>
    public class ThermalManagementProviderTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit calls this after each test, so a provider bound to a removed simulator is
            // never reused by the next test.
            MainProvider.Reset(null);
        }

        /// <summary>
        /// A simulator whose system supports every thermal mode but Ultra and runs Balanced
        /// </summary>
        private static Simulator WithoutUltra()
        {
            // Turning Performance off is what UnsupportedThermalModeIsRefused relies on to make
            // Ultra unsupported.
            Simulator simulator = new Simulator(config => config.SystemThermalManagementConfig.Performance = false);
            MainProvider.Reset(ServiceGate.Authenticated());
            return simulator;
        }

        [Fact]
        public void ThermalModeSetIsWhatTheSimulatorThenReports()
        {
            using (Simulator simulator = WithoutUltra())
            {
                ThermalManagementProvider provider = MainProvider.GetThermalManagementProvider();

                provider.SetThermalMode(ThermalModes.Cool, null);

                Assert.Equal(ThermalModes.Cool, provider.CurrentThermalMode);
                // The saved file must also say Cool, which shows the mode reached the simulator
                // and was not just kept by the provider.
                Assert.Equal(Sim.ThermalMode.Cool, simulator.Load().SystemThermalManagementConfig.CurrentThermalMode);
            }
        }

        [Fact]
        public void AcousticControlIsKeptForTheNextStart()
        {
            using (new Simulator(config => config.SystemThermalManagementConfig.AAC_Optimized = true))
            {
                MainProvider.Reset(ServiceGate.Authenticated());
                MainProvider.GetThermalManagementProvider().AACMode = AACModeOptions.Automatic;

                // The fresh provider can only report Automatic if the first one persisted it.
                MainProvider.Reset(ServiceGate.Authenticated());

                Assert.Equal(AACModeOptions.Automatic, MainProvider.GetThermalManagementProvider().AACMode);
            }
        }

        [Fact]
        public void UnsupportedThermalModeIsRefused()
        {
            using (Simulator simulator = WithoutUltra())
            {
                ThermalManagementProvider provider = MainProvider.GetThermalManagementProvider();

                // All three are expected to be ignored: Ultra is unsupported, Unknown is not a
                // mode, and Cool | Quiet combines two modes.
                provider.SetThermalMode(ThermalModes.Ultra);
                provider.SetThermalMode(ThermalModes.Unknown);
                provider.SetThermalMode(ThermalModes.Cool | ThermalModes.Quiet);

                Assert.Equal(ThermalModes.Balanced, provider.CurrentThermalMode);
                // The provider's Balanced is expected to be stored as the simulator's Optimized,
                // the mode the configuration starts in.
                Assert.Equal(Sim.ThermalMode.Optimized, simulator.Load().SystemThermalManagementConfig.CurrentThermalMode);
            }
        }

        [Fact]
        public void PoliciesSetTheModeAndLeaveModesOut()
        {
            string modePolicy = Policy.ThermalManagementValuePath(Policy.ThermalManagementSetting.Mode);
            string coolPolicy = Policy.ThermalSettingValuePath(Policy.ThermalModes.Cool);
            using (WithoutUltra())
            {
                try
                {
                    ThermalManagementProvider provider = MainProvider.GetThermalManagementProvider();
                    Assert.False(provider.IsThermalModeReadOnly);

                    // The provider already exists, so the checks below only pass if it reads
                    // policies when accessed and not at creation.
                    RegistryPath.SaveValue(modePolicy, (int)Policy.ThermalModes.Quiet);
                    RegistryPath.SaveValue(coolPolicy, 0);

                    Assert.True(provider.IsThermalModeReadOnly);
                    Assert.Equal(ThermalModes.Quiet, provider.ThermalModePolicyValue);
                    // Cool drops out because its policy value is 0, and Ultra drops out because
                    // the simulator does not support it.
                    Assert.Equal(new List<ThermalModes> { ThermalModes.Balanced, ThermalModes.Quiet }, provider.AvailableThermalModes());
                }
                finally
                {
                    // Cleared even when an assert fails, so no later test finds the mode
                    // read-only.
                    RegistryPath.RemoveValue(modePolicy);
                    RegistryPath.RemoveValue(coolPolicy);
                }
            }
        }

        [Fact]
        public void SimulatedPowerPlanComesFromThePlanFile()
        {
            string planFile = Path.Combine(Path.GetTempPath(), "cpm-plan-" + Guid.NewGuid().ToString("N") + ".txt");
            string plan = "Balanced";
            // The name is wrapped in blank lines, and only the bare name is expected back.
            File.WriteAllText(planFile, Environment.NewLine + plan + Environment.NewLine);
            // Written before WithoutUltra so the provider is created with the plan file already
            // named.
            RegistryPath.SaveValue(RegistryPath.PowerPlansSimPath, planFile);
            using (WithoutUltra())
            {
                try
                {
                    Assert.Equal(plan, MainProvider.GetThermalManagementProvider().GetSystemPowerPlan());
                }
                finally
                {
                    RegistryPath.RemoveValue(RegistryPath.PowerPlansSimPath);
                    File.Delete(planFile);
                }
            }
        }
    }
}
