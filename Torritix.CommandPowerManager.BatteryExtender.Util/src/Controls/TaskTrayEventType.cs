/*
 * Kinds of event a TrayAlert reports to its handler: clicked, closed, or icon clicked.
 */
namespace Torritix.CommandPowerManager.BatteryExtender.Util.Controls
{
    /// <summary>
    /// Different event types the task tray icon can fire (currently).
    /// </summary>
    public enum TaskTrayEventType
    {
        AlertClicked,
        AlertClose,
        IconClicked
    }
}
