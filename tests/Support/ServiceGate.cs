using System.Reflection;
using Torritix.CommandPowerManager.Service;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// Starts tests behind the signed-client gate of ComponentService: the gate itself stays in the product,
    /// only a test marks its own instance as authenticated.
    /// </summary>
    internal static class ServiceGate
    {
        /// <summary>
        /// A component service that takes calls as if a signed client had connected
        /// </summary>
        internal static ComponentService Authenticated()
        {
            ComponentService service = new ComponentService();
            typeof(ComponentService)
                .GetField("_clientAuthenticated", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(service, true);
            return service;
        }
    }
}
