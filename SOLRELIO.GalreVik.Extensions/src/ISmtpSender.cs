/*
 * Contract for sending one email synchronously: callers fill in the MailSettings, an optional
 * recipient address and name, the HTML flag, receipt requests and attachment file paths, then call
 * Send with a subject and body. These values are properties on the sender, so they stay set for
 * later Send calls until they are changed.
 */
using SOLRELIO.GalreVik.Core.LocalSettings;

namespace SOLRELIO.GalreVik.Extensions
{
    public interface ISmtpSender
    {
        // SMPT settings of sender
        MailSettings MailSettings { get; set; }

        // With ToName, creates a valid MailboxAddress for recipient. May be null
        string ToAddress { get; set; }

        // With ToAddress, creates a valid MailboxAddress for recipient. May be null
        string ToName { get; set; }

        // True if body has HTML format
        bool IsBodyHtml { get; set; }

        // True to request delivery receipt
        bool DeliveryReceipt { get; set; }

        // True to request read receipt
        bool ReadReceipt { get; set; }

        // Attachments to add to mail, value is an array of file path
        string[] Attachments { get; set; }

        /// <summary>Send email synchronously.</summary>
        /// <param name="subject">Mail subject.</param>
        /// <param name="bodyHtml">Text of mail.</param>
        void Send(string subject, string bodyHtml);
    }
}
