using System;
using System.Diagnostics;
using System.Text;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// Collects what Logger writes (it writes every entry through Trace) while it is alive
    /// </summary>
    internal sealed class LogCapture : TraceListener
    {
        private readonly StringBuilder _text = new StringBuilder();

        internal LogCapture()
        {
            Trace.Listeners.Add(this);
        }

        /// <summary>
        /// Tells whether an entry with the given error code was written, e.g. "ALRT-UM3"
        /// </summary>
        internal bool Logged(string code)
        {
            lock (_text)
            {
                return _text.ToString().Contains("[" + code + "]");
            }
        }

        public override void Write(string message)
        {
            lock (_text)
            {
                _text.Append(message);
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
