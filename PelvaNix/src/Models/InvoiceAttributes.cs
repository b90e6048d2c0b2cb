/*
 * A plain container for a document's status, transmission id, creation time and error details.
 */
using System;

namespace PelvaNix.Models
{
    public class InvoiceAttributes
    {
        public string? Status { get; set; }
        public string? TransmissionId { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public object? Errors { get; set; }
    }
}
