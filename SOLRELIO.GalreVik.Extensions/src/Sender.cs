/*
 * Two interchangeable SMTP senders behind ISmtpSender. Callers set MailSettings, the recipient,
 * the receipt flags and Attachments, then call Send, which reads those properties directly.
 * SystemNetMail builds a System.Net.Mail message and sends it through SmtpClient, with optional
 * TLS and optional domain credentials. SystemWebMail builds a System.Web.Mail message whose CDO
 * configuration fields carry the server, port, SSL and login. In both senders, the configured
 * sender address is the From address.
 */
namespace SOLRELIO.GalreVik.Extensions
{
  using System;
  using System.Net.Mail;
  using System.Text;
  using System.Web.Mail;

  using Core;
  using Core.LocalSettings;

  public class SystemNetMail : ISmtpSender
  {
    public MailSettings MailSettings { get; set; }

    public string ToAddress { get; set; }

    public string ToName { get; set; }

    public bool IsBodyHtml { get; set; }

    public bool DeliveryReceipt { get; set; }

    public bool ReadReceipt { get; set; }

    public string[] Attachments { get; set; }

    public void Send(string subject, string bodyHtml)
    {
      using (var msg = new System.Net.Mail.MailMessage
      {
        Sender = NewMailAddress(MailSettings.SenderMailAddress, MailSettings.SenderName),
        From = NewMailAddress(MailSettings.SenderMailAddress, MailSettings.SenderName),
        SubjectEncoding = Encoding.UTF8,
        BodyEncoding = Encoding.UTF8,
        IsBodyHtml = this.IsBodyHtml,
        Subject = subject,
        Body = bodyHtml
      })
      {
        msg.ReplyToList.Add(msg.From);
        msg.To.Add(NewMailAddress(ToAddress, ToName));

        // The copy address is added as a hidden BCC recipient only when it is set.
        if (!string.IsNullOrEmpty(this.MailSettings.CciAddress))
        {
          msg.Bcc.Add(NewMailAddress(this.MailSettings.CciAddress));
        }

        if (this.DeliveryReceipt)
        {
          msg.DeliveryNotificationOptions = DeliveryNotificationOptions.OnSuccess;
        }

        if (this.ReadReceipt)
        {
          msg.Headers.Add("Disposition-Notification-To", msg.From.ToString());
        }

        // Attachments must be non-null. Each entry is a file path that is opened when its
        // attachment is created, and disposing the message releases those files.
        foreach (string attachment in Attachments)
        {
          msg.Attachments.Add(new Attachment(attachment));
        }

        // Timeout is in milliseconds, so a send lasting over 15 seconds fails. Default Windows
        // credentials are off, so only the login set below is used.
        using (var client = new SmtpClient(MailSettings.SmtpServer, MailSettings.SmtpPort)
        {
          Timeout = 15000,
          DeliveryMethod = SmtpDeliveryMethod.Network,
          UseDefaultCredentials = false
        })
        {
          bool encrypted = this.MailSettings.SmtpEncrypt != SmtpEncryption.None;
          // ServicePointManager.SecurityProtocol is process-wide, so setting it here also affects
          // later connections elsewhere in the application.
          if (encrypted)
          {
            // Forcer TLS v1.2 et TLS v1.3
            SetSecurityProtocolType(System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13);
          }
          client.EnableSsl = encrypted;

          if (!string.IsNullOrWhiteSpace(this.MailSettings.SmtpUsername))
          {
            string domain = string.Empty;
            string username = this.MailSettings.SmtpUsername;

            var tokens = username.Split('\\');
            if (tokens.Length > 1)
            {
              domain = tokens[0];
              username = tokens[1];
            }

            if (string.IsNullOrEmpty(domain))
            {
              client.Credentials = new System.Net.NetworkCredential(username, this.MailSettings.SmtpPassword);
            }
            else
            {
              client.Credentials = new System.Net.NetworkCredential(username, this.MailSettings.SmtpPassword, domain);
            }
          }

          client.Send(msg);
        }
      }
    }

    private void SetSecurityProtocolType(System.Net.SecurityProtocolType spt)
    {
      if (System.Net.ServicePointManager.SecurityProtocol != spt)
      {
        System.Net.ServicePointManager.SecurityProtocol = spt;
      }
    }

    /// <summary>
    /// An empty display name falls back to the address-only form, and MailAddress throws on a
    /// malformed address.
    /// </summary>
    private MailAddress NewMailAddress(string address, string displayName = null)
    {
      if (string.IsNullOrEmpty(displayName))
      {
        return new MailAddress(address);
      }

      return new MailAddress(address, displayName);
    }
  }

  public class SystemWebMail : ISmtpSender
  {
    public MailSettings MailSettings { get; set; }

    public string ToAddress { get; set; }

    public string ToName { get; set; }

    public bool IsBodyHtml { get; set; }

    public bool DeliveryReceipt { get; set; }
    public bool ReadReceipt { get; set; }

    public string[] Attachments { get; set; }

    public void Send(string subject, string bodyHtml)
    {
      var msg = new System.Web.Mail.MailMessage
      {
        From = MailSettings.SenderName + " <" + MailSettings.SenderMailAddress + ">",
        To = ToAddress,
        Bcc = MailSettings.CciAddress,
        BodyEncoding = Encoding.UTF8,
        BodyFormat = IsBodyHtml ? MailFormat.Html : MailFormat.Text,
        Subject = subject,
        Body = bodyHtml
      };

      // This API requests receipts through headers that both point at From: Return-Receipt-To for
      // delivery and Disposition-Notification-To for reading.
      if (DeliveryReceipt)
      {
        msg.Headers["Return-Receipt-To"] = msg.From;
      }
      if (ReadReceipt)
      {
        msg.Headers["Disposition-Notification-To"] = msg.From;
      }

      foreach (string attachment in Attachments)
      {
        msg.Attachments.Add(new MailAttachment(attachment));
      }

      // The CDO fields always carry the server and port. SSL is set whenever any encryption is
      // configured, and basic login only when a username is set, passed unsplit.
      msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserver"] = MailSettings.SmtpServer;
      msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserverport"] = MailSettings.SmtpPort;
      if (MailSettings.SmtpEncrypt != SmtpEncryption.None)
      {
        msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpusessl"] = "true";
      }
      if (!string.IsNullOrEmpty(MailSettings.SmtpUsername))
      {
        msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = "1";
        msg.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"] = MailSettings.SmtpUsername;
        msg.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"] = MailSettings.SmtpPassword;
      }

      SmtpMail.Send(msg);
    }
  }
}
