using System;
using System.IO;
using Microsoft.Win32;
using Torritix.CommandPowerManager.Simulation.Bios;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// A BIOS simulator configuration in a temporary folder, named by the registry value that turns
    /// simulation on (HKLM\Software\Torritix\CommandPowerManager\BIOS\SimConfigData, 64-bit view).
    /// Create it before the DataAbstractor or ComponentService under test: BiosSimulation reads the value once.
    /// </summary>
    internal sealed class Simulator : IDisposable
    {
        private readonly string _folder;
        private readonly SystemRegistry _registry = new SystemRegistry(RegistryView.Registry64);

        /// <summary>
        /// Writes the configuration with the given batteries (batteries 1 and 2 when none is given)
        /// </summary>
        /// <param name="batteries">Simulated batteries</param>
        internal Simulator(params BatteryConfig[] batteries) : this(null, batteries)
        {
        }

        /// <summary>
        /// Writes the configuration with the given batteries after letting the caller change it
        /// </summary>
        /// <param name="configure">Changes to the configuration before it is written, may be null</param>
        /// <param name="batteries">Simulated batteries (batteries 1 and 2 when none is given)</param>
        internal Simulator(Action<BiosSimulationConfig> configure, params BatteryConfig[] batteries)
        {
            BiosSimulationConfig config = new BiosSimulationConfig();
            config.Batteries.Items.AddRange(batteries.Length > 0 ? batteries : new[] { Battery(1), Battery(2) });
            configure?.Invoke(config);

            _folder = Path.Combine(Path.GetTempPath(), "cpm-sim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            FilePath = Path.Combine(_folder, "BiosSimulation.xml");
            config.SaveToFile(FilePath);
            _registry.SetRegValue(RegistryPath.BiosSimulationMode, FilePath, RegistryValueKind.String);
        }

        /// <summary>
        /// Path of the configuration file
        /// </summary>
        internal string FilePath { get; }

        /// <summary>
        /// Reads the configuration file as the simulator last saved it
        /// </summary>
        internal BiosSimulationConfig Load()
        {
            return XmlSerialized.LoadFromFile<BiosSimulationConfig>(FilePath);
        }

        /// <summary>
        /// A healthy battery that supports the standard, express, custom and advanced charge modes
        /// </summary>
        /// <param name="id">Battery number</param>
        internal static BatteryConfig Battery(int id)
        {
            return new BatteryConfig
            {
                Id = id,
                Status = BatteryHealthStatus.Charging,
                LineStatus = ACLineStatus.Online,
                Health = BatteryHealthState.Normal,
                HealthPercentage = 95,
                Connection = id == 1 ? BatteryConnection.Primary : BatteryConnection.Slice,
                ChargeMode = BatteryChargeMode.StandardCharge,
                SupportsStandardChargingMode = true,
                SupportsExpressChargingMode = true,
                SupportsCustomChargingMode = true,
                SupportsAdvanceChargeMode = true
            };
        }

        /// <summary>
        /// Turns simulation off and removes the folder
        /// </summary>
        public void Dispose()
        {
            _registry.DeleteRegValue(RegistryPath.BiosSimulationMode);
            Directory.Delete(_folder, true);
        }
    }
}
