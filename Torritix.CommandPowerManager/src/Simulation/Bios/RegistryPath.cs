/*
 * Builds registry path strings for the simulation. Static initializers run in textual order, so
 * RootKey must stay above the fields that are built from it, and those fields are computed only
 * once.
 */
namespace Torritix.CommandPowerManager.Simulation.Bios
{
    #region RegistryPath

    public static class RegistryPath
    {
        #region RegistryPath Variables

        public static string RootKey
            = @"HKLM\Software\Torritix\CommandPowerManager\BIOS";
        public static string ValueFromRootFormat
            = RootKey + "\\{0}";
        public static string BiosSimulationMode
            = string.Format(ValueFromRootFormat, 
            "SimConfigData");

        #endregion
    }

    #endregion RegistryPath
}
