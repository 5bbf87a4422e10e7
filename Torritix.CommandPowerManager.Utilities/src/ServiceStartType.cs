/*
 * Names service start modes, numbered consecutively from Boot as 0 to Disabled as 4.
 */
namespace Torritix.CommandPowerManager.Utilities
{
    public enum ServiceStartType
    {
        Boot = 0,
        System,
        Automatic,
        Manual,
        Disabled,
    }
}
