namespace ValraFen
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Stockage des informations sur un message
    /// </summary>
    [ComVisible(false)]
    [Serializable]
    public class MailMessageDto
    {
        /// <summary>
        /// Accessor en lecture/écriture sur l'expéditeur du mail
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le(s) destinataire(s) accessible(s)
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le(s) destinataire(s) en copie
        /// </summary>
        public string CC { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le(s) destinataire(s) cachés
        /// </summary>
        public string Bcc { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le sujet du message
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le type du message (html ou pas)
        /// </summary>
        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur le corps du message
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur la demande d'un accusé de réception
        /// </summary>
        public bool DeliveryReceipt { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur la demande d'un accusé de lecture
        /// </summary>
        public bool ReadReceipt { get; set; }

        /// <summary>
        /// Accessor en lecture/écriture sur les pièces jointes
        /// </summary>
        public List<string> Attachments { get; set; }
    }
}
