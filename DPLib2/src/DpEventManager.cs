/*
 * Lets COM clients write to the Windows event log through the static EventManager in
 * DPLib2.Diagnostics. Every call, the EventSource property included, forwards to that static type,
 * so a source set through one DpEventManager instance is the one every instance sees. Entry types
 * arrive as the COM-visible DpEventLogEntryType and are translated by name before WriteEntry
 * forwards them.
 */
namespace DPLib2
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    using DPLib2.Diagnostics;

    [Guid("F5E390F6-9A0D-4939-B3FF-727CE1217A50")]
    [ProgId("DPLib2.DpEventManager")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class DpEventManager : IDpEventManager
    {
        public string EventSource
        {
            get => EventManager.EventSource;
            set => EventManager.EventSource = value;
        }

        public bool SourceExists(string source)
        {
            return EventManager.SourceExists(source);
        }

        public void CreateEventSource(string source)
        {
            EventManager.CreateEventSource(source);
        }

        public void DeleteEventSource(string source)
        {
            EventManager.DeleteEventSource(source);
        }

        public void WriteInfo(string message)
        {
            EventManager.WriteInfo(message);
        }

        public void WriteError(string message)
        {
            EventManager.WriteError(message);
        }

        public void WriteEntry(string message, DpEventLogEntryType entryType)
        {
            EventManager.WriteEntry(message, this.ToEventLogEntryType(entryType));
        }

        private EventLogEntryType ToEventLogEntryType(DpEventLogEntryType entryType)
        {
            // Translate by name, not by casting: DpEventLogEntryType counts 0 to 4, while
            // EventLogEntryType uses flag values, so Information is 2 here but 4 there.
            switch (entryType)
            {
                case DpEventLogEntryType.Error:
                    return EventLogEntryType.Error;
                case DpEventLogEntryType.Warning:
                    return EventLogEntryType.Warning;
                case DpEventLogEntryType.Information:
                    return EventLogEntryType.Information;
                case DpEventLogEntryType.SuccessAudit:
                    return EventLogEntryType.SuccessAudit;
                case DpEventLogEntryType.FailureAudit:
                    return EventLogEntryType.FailureAudit;
                default:
                    // Values outside the five members, possible since COM passes a raw int, throw
                    // here; the exception message is just the parameter name.
                    throw new ArgumentException(nameof(entryType));
            }
        }
    }
}
