/*
 * Checks the typed SaveValue and ReadValue of RegistryPath under a Test subkey of the user
 * interface root. Bool, int, string, enum and double values must round-trip. A removed value reads
 * as the default, and text stored in a value reads as the default when read as int, bool or enum.
 * Each test removes the values it wrote in a finally block.
 */
using Torritix.CommandPowerManager.Common;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class RegistryTests
    {
        /// <summary>
        /// The trailing backslash lets value names be appended directly.
        /// </summary>
        private static readonly string Root = RegistryPath.UserInterface.RootKey + @"\Test\";

        [Fact]
        public void RegistryPathValuesRoundTrip()
        {
            try
            {
                RegistryPath.SaveValue(Root + "Flag", true);
                RegistryPath.SaveValue(Root + "Count", 42);
                RegistryPath.SaveValue(Root + "Name", "de-DE");
                // An enum is saved as well, and the read below must return the same member rather
                // than the default Balanced.
                RegistryPath.SaveValue(Root + "Mode", RegistryPath.Policy.ThermalModes.Quiet);
                RegistryPath.SaveValue(Root + "Ratio", 2.5);

                Assert.True(RegistryPath.ReadValue(Root + "Flag", false));
                Assert.Equal(42, RegistryPath.ReadValue(Root + "Count", 0));
                Assert.Equal("de-DE", RegistryPath.ReadValue(Root + "Name", ""));
                Assert.Equal(RegistryPath.Policy.ThermalModes.Quiet, RegistryPath.ReadValue(Root + "Mode", RegistryPath.Policy.ThermalModes.Balanced));
                Assert.Equal(2.5, RegistryPath.ReadValue(Root + "Ratio", 0.0));

                RegistryPath.RemoveValue(Root + "Flag");
                // After RemoveValue the read falls back to the default passed in, false.
                Assert.False(RegistryPath.ReadValue(Root + "Flag", false));
            }
            finally
            {
                RegistryPath.RemoveValue(Root + "Count");
                RegistryPath.RemoveValue(Root + "Name");
                RegistryPath.RemoveValue(Root + "Mode");
                RegistryPath.RemoveValue(Root + "Ratio");
            }
        }

        [Fact]
        public void ValueOfAnotherTypeReadsAsDefault()
        {
            // The same value is then read back as three types it cannot be parsed as.
            RegistryPath.SaveValue(Root + "Text", "not a number");
            try
            {
                // 7 and Cool are not the zero values of their types. A match therefore shows that
                // the default argument itself was returned, not the zero of a failed parse.
                Assert.Equal(7, RegistryPath.ReadValue(Root + "Text", 7));
                Assert.False(RegistryPath.ReadValue(Root + "Text", false));
                Assert.Equal(RegistryPath.Policy.ThermalModes.Cool, RegistryPath.ReadValue(Root + "Text", RegistryPath.Policy.ThermalModes.Cool));
            }
            finally
            {
                RegistryPath.RemoveValue(Root + "Text");
            }
        }
    }
}
