/*
 * The pages of the main window. Each page is one bit, so the set of pages the hardware and policy
 * allow can be held in one value and tested with HasFlag.
 */
using System;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Pages that the main window can navigate to
    /// </summary>
    [Flags]
    public enum NavigationItemType
    {
        /// <summary>
        /// Battery information page
        /// </summary>
        BatteryInformation = 1,

        /// <summary>
        /// Advanced Charge page
        /// </summary>
        AdvancedCharge = 2,

        /// <summary>
        /// Peak Shift page
        /// </summary>
        PeakShift = 4,

        /// <summary>
        /// Thermal Management page
        /// </summary>
        ThermalManagement = 8,

        /// <summary>
        /// Battery Extender page
        /// </summary>
        BatteryExtender = 16,

        /// <summary>
        /// Alert settings page
        /// </summary>
        Alerts = 32
    }
}
