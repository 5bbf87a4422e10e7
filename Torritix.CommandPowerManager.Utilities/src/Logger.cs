using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Torritix.CommandPowerManager.Utilities
{
    /// <summary>
    /// Writes entries to the Application event log under the name of the running executable.
    /// None of its methods ever throws.
    /// </summary>
    public static class Logger
    {
        #region Fields

        private const string EVENT_LOG_NAME = "Application";

        #endregion

        #region Properties

        /// <summary>
        /// Event source: the file name of the running executable
        /// </summary>
        private static string Source
        {
            get
            {
                try
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    string file = entry != null ? entry.Location : Process.GetCurrentProcess().MainModule.FileName;
                    return Path.GetFileNameWithoutExtension(file);
                }
                catch
                {
                    return "Torritix.CommandPowerManager";
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Logs a text with the exception that caused it
        /// </summary>
        /// <param name="message">Text of the entry</param>
        /// <param name="exception">Exception to describe, may be null</param>
        /// <param name="code">Stable error identifier</param>
        /// <param name="type">Type of the entry</param>
        /// <returns>True when the entry was written</returns>
        public static bool TryWriteLogText(string message, Exception exception, string code, EventLogEntryType type = EventLogEntryType.Error)
        {
            try
            {
                StringBuilder text = new StringBuilder();
                if (String.IsNullOrEmpty(code) == false)
                {
                    text.AppendFormat("[{0}] ", code);
                }
                text.AppendLine(message);
                for (Exception ex = exception; ex != null; ex = ex.InnerException)
                {
                    text.AppendLine(ex.GetType().FullName + ": " + ex.Message);
                    foreach (DictionaryEntry entry in ex.Data)
                    {
                        text.AppendLine(String.Format("  {0} = {1}", entry.Key, entry.Value));
                    }
                    text.AppendLine(ex.StackTrace);
                }
                return Write(text.ToString(), type);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Logs a text
        /// </summary>
        /// <param name="message">Text of the entry</param>
        /// <param name="type">Type of the entry</param>
        /// <param name="code">Stable error identifier</param>
        /// <returns>True when the entry was written</returns>
        public static bool TryWriteLogText(string message, EventLogEntryType type, string code)
        {
            return TryWriteLogText(message, null, code, type);
        }

        /// <summary>
        /// Logs the localized string of a resource key, or the key itself when no string is found
        /// </summary>
        /// <param name="resourceKey">Key of the string resource</param>
        /// <param name="type">Type of the entry</param>
        /// <returns>True when the entry was written</returns>
        public static bool TryWriteLog(string resourceKey, EventLogEntryType type)
        {
            return TryWriteLogText(FindText(resourceKey), null, null, type);
        }

        /// <summary>
        /// Logs the localized string of a resource key with the exception that caused it
        /// </summary>
        /// <param name="resourceKey">Key of the string resource</param>
        /// <param name="exception">Exception to describe, may be null</param>
        /// <param name="code">Stable error identifier</param>
        /// <param name="type">Type of the entry</param>
        /// <returns>True when the entry was written</returns>
        public static bool TryWriteLog(string resourceKey, Exception exception, string code, EventLogEntryType type = EventLogEntryType.Error)
        {
            return TryWriteLogText(FindText(resourceKey), exception, code, type);
        }

        #endregion

        #region Private methods

        private static bool Write(string text, EventLogEntryType type)
        {
            Trace.WriteLine(text);
            try
            {
                string source = Source;
                if (EventLog.SourceExists(source) == false)
                {
                    EventLog.CreateEventSource(source, EVENT_LOG_NAME);
                }
                EventLog.WriteEntry(source, text, type);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string FindText(string resourceKey)
        {
            try
            {
                return FindApplicationResource(resourceKey) ?? resourceKey;
            }
            catch
            {
                return resourceKey;
            }
        }

        private static string FindApplicationResource(string resourceKey)
        {
            System.Windows.Application application = System.Windows.Application.Current;
            return application != null ? application.TryFindResource(resourceKey) as string : null;
        }

        #endregion
    }
}
