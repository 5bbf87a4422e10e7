/*
 * Checks the feature queries of MainProvider on a SimulatedSystem. Whether PowerManager is
 * supported follows the first constructor argument. A Disabled thermal policy value turns an
 * otherwise enabled feature off.
 */
using Torritix.CommandPowerManager.Objects;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Tests
{
    public class MainProviderTests
    {
        [Fact]
        public void PowerManagerIsSupportedWithTheCallingInterfaceTableOnly()
        {
            // The same query is made under true and then false, with null meaning no configuration
            // changes. The answer must follow the flag.
            using (new SimulatedSystem(true, null))
            {
                Assert.True(MainProvider.IsFeatureSupported(PowerManagerFeatures.PowerManager));
            }
            using (new SimulatedSystem(false, null))
            {
                Assert.False(MainProvider.IsFeatureSupported(PowerManagerFeatures.PowerManager));
            }
        }

        [Fact]
        public void DisabledPolicyTurnsAFeatureOff()
        {
            using (SimulatedSystem system = new SimulatedSystem(true, null))
            {
                // Thermal management starts enabled, so the later false can only come from the
                // policy value.
                Assert.True(MainProvider.IsFeatureEnabled(PowerManagerFeatures.ThermalManagement));

                // Writing 1 to the Disabled value under the thermal management policy is enough to
                // switch the feature off without recreating the system.
                system.SetPolicy(Policy.ThermalManagementValuePath(Policy.ThermalManagementSetting.Disabled), 1);

                Assert.False(MainProvider.IsFeatureEnabled(PowerManagerFeatures.ThermalManagement));
            }
        }
    }
}
