/*
 * Models the outcome the service returns: an HTTP-style status code, error text and success flag,
 * plus, for documents, a status parsed from the API's status string along with the document's id,
 * transmission id and creation time. The string-status constructor derives both the status code
 * and the DocumentStatus from the same text, so the two agree. The other constructors leave
 * DocStatus at its default, None.
 */
using System;
using System.Net;
using System.Net.Http;

namespace PelvaNix.Models
{
    /// <summary>
    /// Parsed form of the document status string: None means no string was given, and Undefined
    /// means a string that was not recognised.
    /// </summary>
    public enum DocumentStatus
    {
        None = 0,
        Created = 1,
        Sending = 2,
        Sent = 3,
        Invalid = 4,
        SendError = 5,
        Undefined = 6
    }

    public class ActionResult
    {
        public string? RequestId { get; }
        public HttpStatusCode StatusCode { get; }
        public string? ErrorText { get; }
        public bool Success { get; }
        public DocumentStatus DocStatus { get; }
        /// <summary>
        /// These are settable so callers can fill in document details after construction; no
        /// constructor assigns them.
        /// </summary>
        public Guid? Id { get; set; }
        public string? TransmissionId { get; set; }
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// A plain success with status 200 and Success true; DocStatus stays None as the enum's
        /// default value.
        /// </summary>
        public ActionResult()
        {
            RequestId = null;
            StatusCode = HttpStatusCode.OK;
            ErrorText = null;
            Success = true;
        }

        /// <summary>
        /// Success is true only for 2xx codes, so 201 gives true and 404 gives false.
        /// </summary>
        public ActionResult(string? requestId, HttpStatusCode statusCode, string errorText)
        {
            RequestId = requestId;
            StatusCode = statusCode;
            ErrorText = errorText;
            Success = new HttpResponseMessage(StatusCode).IsSuccessStatusCode;
        }

        /// <summary>
        /// For example, "sent" gives 200, Success true and DocStatus Sent, "send-error" gives 500,
        /// Success false and SendError, and an empty string gives 404 and None.
        /// </summary>
        public ActionResult(string invoiceStatus, string errorText)
        {
            RequestId = null;
            StatusCode = ToStatusCode(invoiceStatus);
            ErrorText = errorText;
            Success = new HttpResponseMessage(StatusCode).IsSuccessStatusCode;
            DocStatus = ToDocStatus(invoiceStatus);
        }

        private static DocumentStatus ToDocStatus(string? status)
        {
            // Null or empty means no status; otherwise the text must match exactly, case included,
            // so "Sent" maps to Undefined.
            if (string.IsNullOrEmpty(status))
                return DocumentStatus.None;
            else
                switch (status)
                {
                    case "created":
                        return DocumentStatus.Created;
                    case "sending":
                        return DocumentStatus.Sending;
                    case "sent":
                        return DocumentStatus.Sent;
                    case "invalid":
                        return DocumentStatus.Invalid;
                    case "send-error":
                        return DocumentStatus.SendError;
                    default:
                        return DocumentStatus.Undefined;
                }
        }

        private static HttpStatusCode ToStatusCode(string? status)
        {
            if (string.IsNullOrEmpty(status))
                return HttpStatusCode.NotFound;
            else
                switch (status)
                {
                    case "created":
                    case "sending":
                    case "sent":
                        return HttpStatusCode.OK;
                    case "invalid":
                    case "send-error":
                    default:
                        return HttpStatusCode.InternalServerError;
                }
        }
    }
}
