/*
 * How the system is powered as shown on the battery information page: from the adapter while
 * charging, from the adapter without charging, or from the battery. Unknown is the state before the
 * first refresh.
 */
namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Power source and charging state of the system
    /// </summary>
    public enum PowerChargerState
    {
        /// <summary>
        /// Not determined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// On AC power and at least one battery is charging
        /// </summary>
        ACPowerCharging,

        /// <summary>
        /// On AC power and no battery is charging
        /// </summary>
        ACPowerNotCharging,

        /// <summary>
        /// Running on battery power
        /// </summary>
        BatteryPower
    }
}
