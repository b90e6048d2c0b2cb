/*
 * Declares the dual COM interface for event logging, with fixed DispIds, plus the entry-type enum
 * COM clients pass to WriteEntry.
 */
namespace DPLib2
{
    using System.Runtime.InteropServices;

    [Guid("E9556CEA-01BF-498B-94BE-6096E0E3224B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]

    public interface IDpEventManager
    {
        [DispId(1)]
        string EventSource { get; set; }

        [DispId(2)]
        bool SourceExists(string source);

        [DispId(3)]
        void CreateEventSource(string source);

        [DispId(4)]
        void DeleteEventSource(string source);

        [DispId(5)]
        void WriteInfo(string message);

        [DispId(6)]
        void WriteError(string message);

        [DispId(7)]
        void WriteEntry(string message, DpEventLogEntryType entryType);
    }

    /// <summary>
    /// Implicit values 0 to 4 in declaration order; DpEventManager maps them by name, so reordering
    /// changes what callers' numbers mean.
    /// </summary>
    public enum DpEventLogEntryType
    {
        Error,

        Warning,

        Information,

        SuccessAudit,

        FailureAudit
    }
}
