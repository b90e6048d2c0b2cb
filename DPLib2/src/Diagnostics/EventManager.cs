namespace DPLib2.Diagnostics
{
    using System.Diagnostics;

    /// <summary>
    /// Writes to the event log under the source set in EventSource; sources are created in the
    /// Application log.
    /// </summary>
    public static class EventManager
    {
        private const string LogName = "Application";

        /// <summary>
        /// The source of every entry written.
        /// </summary>
        public static string EventSource { get; set; }

        public static bool SourceExists(string source)
        {
            return EventLog.SourceExists(source);
        }

        public static void CreateEventSource(string source)
        {
            EventLog.CreateEventSource(source, LogName);
        }

        public static void DeleteEventSource(string source)
        {
            EventLog.DeleteEventSource(source);
        }

        public static void WriteInfo(string message)
        {
            WriteEntry(message, EventLogEntryType.Information);
        }

        public static void WriteError(string message)
        {
            WriteEntry(message, EventLogEntryType.Error);
        }

        public static void WriteEntry(string message, EventLogEntryType entryType)
        {
            EventLog.WriteEntry(EventSource, message, entryType);
        }
    }
}
