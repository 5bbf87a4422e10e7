/*
 * Generic EventArgs subclasses that carry one or two typed values in settable properties, so
 * events can pass data without a dedicated argument class.
 */
namespace Torritix.CommandPowerManager.GUI.Utility
{
    /// <summary>
    /// Event arguments that can contain single data object
    /// </summary>
    /// <typeparam name="T">FirstType</typeparam>
    public class EventArgs<T> : System.EventArgs
    {
        public T Data { get; set; }
        public EventArgs() {}
    }

    /// <summary>
    /// Event arguments that can contain two data objects
    /// </summary>
    /// <typeparam name="T">FirstType</typeparam>
    /// <typeparam name="U">SecondType</typeparam>
    public class EventArgs<T, U> : System.EventArgs
    {
        public T Data1 { get; set; }
        public U Data2 { get; set; }
        public EventArgs() {}
    }
}
