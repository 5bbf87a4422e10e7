using System;
using System.Collections.Generic;
using Torritix.CommandPowerManager.Objects;
using RegistryPath = Torritix.CommandPowerManager.Common.RegistryPath;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// A simulated system for the provider layer: the simulator's file, an SMBIOS dump (calling
    /// interface table, batteries 1 and 2) named in the environment, an authenticated component handed
    /// to the providers, and policy values removed again at the end
    /// </summary>
    internal sealed class SimulatedSystem : IDisposable
    {
        private readonly SmbiosDumpFile _dump;
        private readonly List<string> _policies = new List<string>();

        internal SimulatedSystem(bool callingInterface, Action<Sim.BiosSimulationConfig> configure, params Sim.BatteryConfig[] batteries)
        {
            Simulator = new Simulator(configure, batteries);
            List<byte[]> tables = new List<byte[]>();
            if (callingInterface)
            {
                tables.Add(SmbiosDump.CallingInterface(0xDA00, 0xB2, 0x40, 0x0000000F));
            }
            tables.Add(SmbiosDump.PortableBattery(22, 0x1600, "Sanyo", "1001", "BAT-A", 6000, 11100, "0ABC12"));
            tables.Add(SmbiosDump.PortableBattery(22, 0x1601, "LGC", "1002", "BAT-B", 4000, 11100, "0DEF34"));
            tables.Add(SmbiosDump.Table(127, 0x7F00, new byte[0]));
            _dump = new SmbiosDumpFile(tables.ToArray());
            MainProvider.Reset(ServiceGate.Authenticated());
        }

        internal Simulator Simulator { get; }

        /// <summary>
        /// Sets a policy value (under RegistryPath.Policy) until the end
        /// </summary>
        internal void SetPolicy<T>(string path, T value)
        {
            _policies.Add(path);
            RegistryPath.SaveValue(path, value);
        }

        public void Dispose()
        {
            MainProvider.Reset(null);
            _policies.ForEach(RegistryPath.RemoveValue);
            _dump.Dispose();
            Simulator.Dispose();
        }
    }
}
