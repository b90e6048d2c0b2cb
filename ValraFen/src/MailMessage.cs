namespace ValraFen
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;
    using NetMail = System.Net.Mail;
    using WebMail = System.Web.Mail;

    /// <summary>
    /// Type energement pour l'envoi de mail
    /// </summary>
    public enum SmtpEncryptMode : int
    {
        /// <summary>
        /// Aucun type de cryptage, envoi simple
        /// </summary>
        None = 0,

        /// <summary>
        /// Envoi crypté TLS
        /// </summary>
        TLS,

        /// <summary>
        /// Envoi crypté SSL
        /// </summary>
        SSL
    }

    /// <summary>
    /// Envoi d'un mail
    /// </summary>
    /// <remarks>
    /// http://www.codeproject.com/KB/IP/sendemailnetttls.aspx?print=true
    /// </remarks>
    [ComVisible(true)]
    [Guid("D60A78B6-AAD7-48E6-8025-77F0F6773026")]
    [ProgId("ValraFen.MailMessage")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MailMessage : IMailMessage
    {
        /// <summary>
        /// Accesseur sur l'expéditeur du mail
        /// </summary>
        public IMailAddress Sender { get; set; }

        /// <summary>
        /// Accesseur en lecture sur les destinataires 'to'
        /// </summary>
        public IMailAddressCollection To { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur les destinataires 'cc'
        /// </summary>
        public IMailAddressCollection CC { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur les destinataires 'bcc'
        /// </summary>
        public IMailAddressCollection Bcc { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur les pièces jointes au message
        /// </summary>
        public IAttachmentCollection Attachments { get; private set; }

        /// <summary>
        /// Accesseur sur la ligne sujet du message
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Accesseur sur le type du message : text brut ou html
        /// </summary>
        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// Accesseur sur la partie style du message html
        /// </summary>
        public string HtmlStyle { get; set; }

        /// <summary>
        /// Accesseur sur le corps du message
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Accesseur en lecture sur la génération du message html
        /// </summary>
        public string OuterHtmlBody
        {
            get
            {
                if (this.IsBodyHtml)
                {
                    // HtmlStyle goes between <html> and <body>, so it must be a complete fragment
                    // such as a <style> element. A null style or body formats as empty text.
                    const string FORMAT = "<html>\r\n{0}\r\n<body>\r\n{1}\r\n</body>\r\n</html>\r\n";
                    return String.Format(FORMAT, this.HtmlStyle, this.Body);
                }
                else
                {
                    return this.Body;
                }
            }
        }

        /// <summary>
        /// Accesseur sur la demande d'un accusé de réception
        /// </summary>
        public bool DeliveryReceipt { get; set; }

        /// <summary>
        /// Accesseur sur la demande d'un accusé au niveau de lecture du mail
        /// </summary>
        public bool ReadReceipt { get; set; }

        /// <summary>
        /// Accesseur sur le serveur SMTP
        /// </summary>
        public string SmtpServer { get; set; }

        /// <summary>
        /// Accesseur sur le numéro du port d'envoi
        /// </summary>
        public int SmtpPort { get; set; }

        /// <summary>
        /// Accesseur sur le mode d'encryptage pour l'envoi
        /// </summary>
        public SmtpEncryptMode SmtpEncryptMode { get; set; }

        /// <summary>
        /// Accesseur sur le temps de pause en milliseconde après l'envoi (pour contourner les blocage SMTP sur hyper envoi)
        /// </summary>
        public int SmtpPostSendDelay { get; set; }

        /// <summary>
        /// Accesseur sur le nom d'utilisateur de l'indentification SMTP
        /// </summary>
        public string SmtpUsername { get; set; }

        /// <summary>
        /// Accesseur en écriture sur le mot de passe d'indentification SMTP
        /// </summary>
        public string SmtpPassword { get; set; }

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="MailMessage"/>
        /// </summary>
        public MailMessage()
        {
            // New messages default to HTML, port 25, no encryption and no pause after sending.
            this.IsBodyHtml = true;
            this.To = new MailAddressCollection();
            this.CC = new MailAddressCollection();
            this.Bcc = new MailAddressCollection();
            this.Attachments = new AttachmentCollection();
            this.SmtpPort = 25;
            this.SmtpEncryptMode = SmtpEncryptMode.None;
            this.SmtpPostSendDelay = 0;
        }

        /// <summary>
        /// Met à jour les informations sur l'expéditeur du mail
        /// </summary>
        /// <param name="address">l'adresse mail de l'expéditeur</param>
        /// <param name="displayName">le nom affichable de l'expéditeur</param>
        public void SetSender(string address, string displayName)
        {
            this.Sender = new MailAddress(address, displayName);
        }

        /// <summary>
        /// Envoi du mail
        /// </summary>
        /// <remarks>
        /// Utilisation de NetMail pour les cryptages et sinon uniquement WebMail
        /// </remarks>
        public void Send()
        {
            // Contrôle sur le paramétrage
            if (String.IsNullOrEmpty(this.SmtpServer))
            {
                // These checks run before any connection or message object is built, so a missing
                // server or sender fails without a partial send.
                throw new ArgumentNullException("SmtpServer");
            }

            if (this.Sender == null)
            {
                throw new ArgumentNullException("Sender");
            }

            // Envoi selon le mode choisi
            if (this.SmtpPort != 465)
            {
                // Port 465 (implicit TLS) goes through System.Web.Mail and its CDO fields. Every
                // other port, including 587 with STARTTLS, goes through System.Net.Mail, whose
                // EnableSsl only upgrades the connection after connecting.
                this.SendViaNetMail();
            }
            else
            {
                this.SendViaWebMail();
            }

            // Pause éventuelle après l'envoi (pour éviter les blocage SMTP lors d'hyper envoi)
            if (this.SmtpPostSendDelay > 0)
            {
                // The pause is synchronous and blocks the calling thread. Zero or negative values
                // skip it.
                Thread.Sleep(this.SmtpPostSendDelay);
            }
        }

        /// <summary>
        /// Envoi le mail avec le comoposant NetMail
        /// </summary>
        private void SendViaNetMail()
        {
            using (NetMail.MailMessage mail = new NetMail.MailMessage())
            {
                // Paramétrage d'encodage des entêtes de message
                mail.Sender = this.NewMailAddress(this.Sender);
                // From and Sender get the same address, so the Sender header matches From.
                mail.From = this.NewMailAddress(this.Sender);
                mail.SubjectEncoding = Encoding.UTF8;
                mail.BodyEncoding = Encoding.UTF8;

                // Message
                mail.IsBodyHtml = this.IsBodyHtml;
                mail.Subject = this.Subject;
                mail.Body = this.OuterHtmlBody;
                // Replies are sent back to the sender address.
                mail.ReplyToList.Add(mail.From);

                // Ajout des destinataires
                foreach (MailAddress recipient in this.To)
                {
                    // Each entry goes through the framework parser again, so an address that would
                    // no longer parse throws here, before the SMTP connection opens.
                    mail.To.Add(this.NewMailAddress(recipient));
                }

                foreach (MailAddress recipient in this.CC)
                {
                    mail.CC.Add(this.NewMailAddress(recipient));
                }

                foreach (MailAddress recipient in this.Bcc)
                {
                    mail.Bcc.Add(this.NewMailAddress(recipient));
                }

                // Accusé de réception
                if (this.DeliveryReceipt)
                {
                    // A delivery notice is requested only on success. It depends on the server
                    // supporting the DSN extension.
                    mail.DeliveryNotificationOptions = NetMail.DeliveryNotificationOptions.OnSuccess;
                }

                if (this.ReadReceipt)
                {
                    // The read receipt request is a header pointing to the sender. Honoring it is
                    // up to the recipient's mail client.
                    mail.Headers.Add("Disposition-Notification-To", mail.From.ToString());
                }

                // Ajout des pièces jointes
                foreach (string attachment in this.Attachments)
                {
                    // Attachment opens the file at this point, so a missing file throws before
                    // sending. Disposing the message closes the file handles.
                    mail.Attachments.Add(new NetMail.Attachment(attachment));
                }

                // Connection au serveur SMTP
                using (NetMail.SmtpClient smtp = new NetMail.SmtpClient(this.SmtpServer, this.SmtpPort))
                {
                    // The timeout is 15 seconds, in milliseconds.
                    smtp.Timeout = 15000;
                    smtp.DeliveryMethod = NetMail.SmtpDeliveryMethod.Network;
                    // Only credentials set below are used. The process account is never sent to
                    // the server.
                    smtp.UseDefaultCredentials = false;

                    // Si SSL
                    if (this.SmtpEncryptMode != SmtpEncryptMode.None)
                    {
                        // This changes ServicePointManager.SecurityProtocol for the whole process,
                        // not only this client. TLS and SSL both end up using TLS 1.2 or 1.3.
                        this.SetSecurityProtocolType(SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13);
                    }
                    // The TLS and SSL modes are both treated as "encrypt", with no difference
                    // between them.
                    smtp.EnableSsl = this.SmtpEncryptMode != SmtpEncryptMode.None;
                    
                    // Indentification avec la syntaxe "domaine\userName" ou "userName"
                    if (!string.IsNullOrWhiteSpace(this.SmtpUsername))
                    {
                        string domaine = string.Empty;
                        string userName = this.SmtpUsername;
                        string[] tokens = userName.Split(new char[] { '\\' });
                        if (tokens.Length > 1)
                        {
                            domaine = tokens[0];
                            userName = tokens[1];
                        }
                        if (string.IsNullOrEmpty(domaine))
                        {
                            smtp.Credentials = new NetworkCredential(userName, this.SmtpPassword);
                        }
                        else
                        {
                            smtp.Credentials = new NetworkCredential(userName, this.SmtpPassword, domaine);
                        }
                    }

                    smtp.Send(mail);
                }
            }
        }


        /// <summary>
        /// Mise à jour du protocol d'envoi.
        /// </summary>
        /// <param name="spt">type de protocol d'envoi</param>
        private void SetSecurityProtocolType(SecurityProtocolType spt)
        {
            // The global setting is written only when it differs from the requested value.
            if (ServicePointManager.SecurityProtocol != spt)
            {
                ServicePointManager.SecurityProtocol = spt;
            }
        }
    

        /// <summary>
        /// Creation d'un objet @MailAddress.
        /// </summary>
        /// <param name="address">l'adresse mail du destinataire.</param>
        /// <returns>l'objet MailAddress.</returns>
        private NetMail.MailAddress NewMailAddress(IMailAddress address)
        {
            // An empty or null display name uses the single-argument constructor, so no empty
            // display name is passed.
            if (string.IsNullOrEmpty(address.DisplayName))
            {
                return new NetMail.MailAddress(address.Address);
            }

            return new NetMail.MailAddress(address.Address, address.DisplayName);
        }

        /// <summary>
        /// Envoi le mail avec le comoposant WebMail
        /// </summary>
        private void SendViaWebMail()
        {
            WebMail.MailMessage mail = new WebMail.MailMessage();

            // Paramétrage d'encodage des entêtes de message
            mail.From = this.Sender.MailText;
            // Recipients are passed as "; " separated text built from MailText.
            mail.To = this.To.AddressesString;
            mail.Cc = this.CC.AddressesString;
            mail.Bcc = this.Bcc.AddressesString;
            mail.BodyEncoding = Encoding.UTF8;

            // Message
            mail.BodyFormat = this.IsBodyHtml ? WebMail.MailFormat.Html : WebMail.MailFormat.Text;
            mail.Subject = this.Subject;
            mail.Body = this.OuterHtmlBody;

            // Accusé de réception
            if (this.DeliveryReceipt)
            {
                // This path requests a delivery receipt through a Return-Receipt-To header rather
                // than through DSN.
                mail.Headers["Return-Receipt-To"] = mail.From;
            }

            if (this.ReadReceipt)
            {
                mail.Headers["Disposition-Notification-To"] = mail.From;
            }

            // Ajout des pièces jointes
            foreach (string attachment in this.Attachments)
            {
                mail.Attachments.Add(new WebMail.MailAttachment(attachment));
            }

            // Paramétrage du serveur SMTP
            mail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserver"] = this.SmtpServer;
            // CDO configuration fields carry the server, port, SSL and authentication settings,
            // because System.Web.Mail has no equivalent properties.
            mail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserverport"] = this.SmtpPort;
            // Paramétrage du mode d'encryptage
            if (this.SmtpEncryptMode != SmtpEncryptMode.None)
            {
                mail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpusessl"] = "true";
            }

            // Paramétrage de l'utilisateur du serveur
            if (!string.IsNullOrEmpty(this.SmtpUsername))
            {
                // The value "1" selects basic authentication. The user name is passed unsplit,
                // including any "domain\" prefix.
                mail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = "1";
                mail.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"] = this.SmtpUsername;
                mail.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"] = this.SmtpPassword;
            }

            WebMail.SmtpMail.Send(mail);
        }

        /// <summary>
        /// Sérialise le message dans un fichier XML
        /// </summary>
        /// <param name="fileName">nom du fichier</param>
        public void XmlSerializeTo(string fileName)
        {
            // Sender must already be set. Otherwise Sender.MailText throws NullReferenceException
            // below.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Création des répertoires utiles si besoin
            string directoryName = Path.GetDirectoryName(fileName);
            // A file name with no directory part gives an empty directoryName: the current
            // directory, which exists.
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            // Attachments go to <dir>\Attachments\<xml name without extension>. For example,
            // C:\out\m1.xml gives C:\out\Attachments\m1.
            string directoryAttachmentName = Path.Combine(directoryName, "Attachments", Path.GetFileNameWithoutExtension(fileName));
            if (!Directory.Exists(directoryAttachmentName))
            {
                Directory.CreateDirectory(directoryAttachmentName);
            }

            // Création de l'objet DTO
            MailMessageDto dto = new MailMessageDto
                {
                    Sender = this.Sender.MailText,
                    To = this.To.AddressesString,
                    CC = this.CC.AddressesString,
                    Bcc = this.Bcc.AddressesString,
                    Subject = this.Subject,
                    IsBodyHtml = this.IsBodyHtml,
                    Body = this.OuterHtmlBody,
                    DeliveryReceipt = this.DeliveryReceipt,
                    ReadReceipt = this.ReadReceipt,
                    Attachments = new List<string>()
                };

            foreach (string attachment in this.Attachments)
            {
                // Missing files are silently left out of both the copy and the XML list.
                if (File.Exists(attachment))
                {
                    // Copie des différents fichiers d'attachements dans le répertoire courant (on enlève le chemin complet)
                    string filename = Path.GetFileName(attachment);
                    // Only the file name is kept, so a name already taken by another folder's
                    // attachment gets a number: "a.pdf", then "a_2.pdf".
                    for (int n = 2; dto.Attachments.Contains(filename); n++)
                    {
                        filename = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(attachment), n, Path.GetExtension(attachment));
                    }

                    string fileTarget = Path.Combine(directoryAttachmentName, filename);
                    File.Copy(attachment, fileTarget, true);

                    // Mémorisation du nom dans la collection
                    dto.Attachments.Add(filename);
                }
            }

            // Génération du fichier XML (XML non signé)
            var xmlNamespaces = new XmlSerializerNamespaces();
            // The empty prefix and namespace remove the default xsi/xsd declarations from the root
            // element.
            xmlNamespaces.Add(string.Empty, string.Empty);     // Nécessaire pour BizTalk
            XmlSerializer serializer = new XmlSerializer(typeof(MailMessageDto));
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                Indent = true
            };

            // File.Create overwrites any existing XML file of the same name.
            using (FileStream fs = File.Create(fileName))
            {
                using (XmlWriter writer = XmlWriter.Create(fs, settings))
                {
                    serializer.Serialize(writer, dto, xmlNamespaces);
                }
            }
        }
    }
}
