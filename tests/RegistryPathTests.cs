using Torritix.CommandPowerManager.Common;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class RegistryPathTests
    {
        [Fact]
        public void ValuesRoundTrip()
        {
            string path = RegistryPath.UserInterface.RootKey + @"\Test\Flag";
            RegistryPath.SaveValue(path, true);
            Assert.True(RegistryPath.ReadValue(path, false));
            RegistryPath.RemoveValue(path);
            Assert.False(RegistryPath.ReadValue(path, false));
        }
    }
}
