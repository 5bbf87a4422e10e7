/*
 * Carries one TaskTrayEventType to tray handlers; TrayAlert creates it with AlertClicked or
 * AlertClose, and the value cannot change after construction.
 */
using System;

namespace Torritix.CommandPowerManager.BatteryExtender.Util.Controls
{
    /// <summary>
    /// An EventArgs-derived class that contains a single value for a Task Tray tray icon event type.
    /// </summary>
    public class TaskTrayEventArgs : EventArgs
    {
        public TaskTrayEventArgs(TaskTrayEventType eventType)
        {
            EventType = eventType;
        }

        public TaskTrayEventType EventType { get; private set; }
    }
}
