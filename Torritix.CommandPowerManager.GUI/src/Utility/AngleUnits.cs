/*
 * Unit of the angles that Time converts to and from clock times.
 */
namespace Torritix.CommandPowerManager.GUI.Utility
{
    /// <summary>
    /// Unit of an angle
    /// </summary>
    public enum AngleUnits
    {
        /// <summary>
        /// Full circle is 360
        /// </summary>
        Degrees,

        /// <summary>
        /// Full circle is 2 pi
        /// </summary>
        Radians
    }
}
