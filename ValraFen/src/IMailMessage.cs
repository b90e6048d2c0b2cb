namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Paramétrage pour l'envoi d'un mail
    /// </summary>
    [ComVisible(true)]
    [Guid("BD97C57D-82D0-41BC-A019-29F612A54452")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMailMessage
    {
        /// <summary>
        /// Affectation de l'expéditeur du mail
        /// </summary>
        [DispId(1)]
        IMailAddress Sender { get; set; }

        /// <summary>
        /// Accesseur en lecture sur le(s) destinataires
        /// </summary>
        [DispId(2)]
        IMailAddressCollection To { get; }

        /// <summary>
        /// Accesseur en lecture sur le(s) destinataires en CC
        /// </summary>
        [DispId(3)]
        IMailAddressCollection CC { get; }

        /// <summary>
        /// Accesseur en lecture sur le(s) destinataires en CCI
        /// </summary>
        [DispId(4)]
        IMailAddressCollection Bcc { get; }

        /// <summary>
        /// Accesseur en lecture sur la liste de fichiers en pièce jointe
        /// </summary>
        [DispId(5)]
        IAttachmentCollection Attachments { get; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le sujet du message
        /// </summary>
        [DispId(6)]
        string Subject { get; set; }

        /// <summary>
        /// Acccesseur en lecture/écriture sur le type du message (html ou pas)
        /// </summary>
        [DispId(7)]
        bool IsBodyHtml { get; set; }

        /// <summary>
        /// Acccesseur en lecture/écriture sur la partie style si le message est de type Html
        /// </summary>
        [DispId(8)]
        string HtmlStyle { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le corps du message
        /// </summary>
        [DispId(9)]
        string Body { get; set; }

        /// <summary>
        /// Accesseur en lecture sur le corps du message générer
        /// </summary>
        [DispId(10)]
        string OuterHtmlBody { get; }

        /// <summary>
        /// Accesseur en lecture/écriture sur la demande d'un accusé de réception
        /// </summary>
        [DispId(11)]
        bool DeliveryReceipt { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur la demande d'un accusé de lecture
        /// </summary>
        [DispId(12)]
        bool ReadReceipt { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le nom du serveur SMTP
        /// </summary>
        [DispId(13)]
        string SmtpServer { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le numéro du port pour l'envoi SMTP (25 par défaut)
        /// </summary>
        [DispId(14)]
        int SmtpPort { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le type d'encryptage pour l'envoi du message
        /// </summary>
        [DispId(15)]
        SmtpEncryptMode SmtpEncryptMode { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur la pause en milliseconde après l'envoi du message (0 par défaut, à activer en cas de hyper envoi)
        /// </summary>
        [DispId(16)]
        int SmtpPostSendDelay { get; set; }

        /// <summary>
        /// Accesseur en lecture/écriture sur le nom d'utilisateur pour la connexion SMTP
        /// </summary>
        [DispId(17)]
        string SmtpUsername { get; set; }

        /// <summary>
        /// Accesseur en écriture sur le mot de passe pour la connexion SMTP
        /// </summary>
        [DispId(18)]
        string SmtpPassword { get; set; }

        /// <summary>
        /// Met à jour les informations sur l'expéditeur du mail
        /// </summary>
        /// <param name="address">l'adresse mail de l'expéditeur</param>
        /// <param name="displayName">le nom affichable de l'expéditeur</param>
        [DispId(19)]
        void SetSender(string address, string displayName);

        /// <summary>
        /// Envoi le mail au serveur SMTP
        /// </summary>
        [DispId(20)]
        void Send();

        /// <summary>
        /// Enregistre le mail dans un format XML pour être lu par un programme extérieur
        /// </summary>
        /// <param name="fileName">nom du fichier XML</param>
        [DispId(21)]
        void XmlSerializeTo(string fileName);
    }
}
