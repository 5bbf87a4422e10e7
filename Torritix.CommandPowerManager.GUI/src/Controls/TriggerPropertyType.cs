namespace Torritix.CommandPowerManager.GUI.Controls
{
    /// <summary>
    /// Dimension of a SizeReactivePanel that is compared with its threshold
    /// </summary>
    public enum TriggerPropertyType
    {
        /// <summary>
        /// The panel reacts to its width
        /// </summary>
        Width,

        /// <summary>
        /// The panel reacts to its height
        /// </summary>
        Height
    }
}
