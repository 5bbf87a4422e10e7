/*
 * Checks the URLs that LinksProvider builds on a SimulatedSystem. The order-battery URL comes from
 * the simulated configuration until a policy value replaces it. The feedback URL carries the
 * language id and URL-encoded system data.
 */
using Torritix.CommandPowerManager.Objects;
using Xunit;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Tests
{
    public class LinksProviderTests
    {
        [Fact]
        public void OrderBatteryUrlFollowsItsPolicy()
        {
            using (SimulatedSystem system = new SimulatedSystem(true, config => config.Other.OrderUrl = "http://shop.example/battery"))
            {
                LinksProvider links = MainProvider.GetLinksProvider();
                Assert.Equal("http://shop.example/battery", links.OrderBatteryUrl);

                // The same provider instance returns the policy value right after SetPolicy, so
                // the property is read on each access rather than fixed at creation.
                system.SetPolicy(Policy.OrderBatteryLink, "http://intranet.example/order");
                Assert.Equal("http://intranet.example/order", links.OrderBatteryUrl);

                // An empty policy string also wins, instead of falling back to the configured URL.
                system.SetPolicy(Policy.OrderBatteryLink, string.Empty);
                Assert.Equal(string.Empty, links.OrderBatteryUrl);
            }
        }

        [Fact]
        public void FeedbackUrlCarriesTheLanguageAndTheSystemData()
        {
            using (new SimulatedSystem(true, config =>
            {
                config.Other.ModelName = "Book 14";
                config.Other.ServiceTag = "7XK2Q33";
            }))
            {
                // 1033 is passed as the language id and expected back unchanged as lang=1033.
                string url = MainProvider.GetLinksProvider().GetFeebackWebUrl(1033);

                Assert.Contains("lang=1033", url);
                // The space in the model name appears encoded as %20.
                Assert.Contains("model=Book%2014", url);
                Assert.Contains("tag=7XK2Q33", url);
            }
        }
    }
}
