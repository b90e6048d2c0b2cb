namespace ValraFen
{
    using System;
    using System.Runtime.InteropServices;
    using QRCoder;

    /// <summary>
    /// Fabrication d'un code QR selon le type passé en paramètre
    /// </summary>
    [ComVisible(true)]
    [Guid("EE86E57C-73D9-4989-A6AD-BD5E0D3D07B6")]
    [ProgId("ValraFen.QrCodeBuilder")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QrCodeBuilder : IQrCodeBuilder
    {
        /// <summary>
        /// Créer une codification de type URL
        /// </summary>
        /// <param name="url">url</param>
        /// <returns>le graphique associé</returns>
        public byte[] CreateQrUrl(string url)
        {
            // The error-correction level is Q, which lets about 25% of the code be restored if it
            // is damaged.
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(url, QRCodeGenerator.ECCLevel.Q))
                {
                    using (BitmapByteQRCode code = new BitmapByteQRCode(qrCodeData))
                    {
                        // The image is a BMP in a byte array with 20 pixels per module, so a
                        // version 1 code of 21 modules gives 420 pixels of data plus the quiet
                        // zone.
                        return code.GetGraphic(20);
                    }
                }
            }
        }

        /// <summary>
        /// Créer une codification de type PhoneNumber
        /// </summary>
        /// <param name="phoneNumber">numéro de téléphone</param>
        /// <returns>le graphique associé</returns>
        public byte[] CreateQrPhoneNumber(string phoneNumber)
        {
            // QRCoder's payload generator builds the "tel:" content from the number as given.
            QRCoder.PayloadGenerator.PhoneNumber payload = new QRCoder.PayloadGenerator.PhoneNumber(phoneNumber);
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.Q))
                {
                    using (BitmapByteQRCode code = new BitmapByteQRCode(qrCodeData))
                    {
                        return code.GetGraphic(20);
                    }
                }
            }
        }

        /// <summary>
        /// Créer une codification de type Mail
        /// </summary>
        /// <param name="mailAddress">adresse mail</param>
        /// <param name="subject">sujet du message</param>
        /// <param name="message">texte du message</param>
        /// <returns>le graphique associé</returns>
        public byte[] CreateQrMail(string mailAddress, string subject, string message)
        {
            // MAILTO encoding produces a mailto: URI that carries the subject and body.
            QRCoder.PayloadGenerator.Mail payload = new QRCoder.PayloadGenerator.Mail(
                mailAddress, 
                subject, 
                message, 
                QRCoder.PayloadGenerator.Mail.MailEncoding.MAILTO);
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.Q))
                {
                    using (BitmapByteQRCode code = new BitmapByteQRCode(qrCodeData))
                    {
                        return code.GetGraphic(20);
                    }
                }
            }
        }

        /// <summary>
        /// Créer un code QR pour un virement bancaire
        /// </summary>
        /// <param name="iban">numéro de compte bancaire du bénéficiaire</param>
        /// <param name="bic">code swift ou BIC de la banque du bénéficiaire</param>
        /// <param name="name">nom du bénéficiaire</param>
        /// <param name="amount">montant du virement</param>
        /// <param name="communication">communication structurée pour le virement</param>
        /// <param name="structured">type de message: structuré ou non</param>
        /// <returns>le graphique associé</returns>
        /// <remarks>
        /// https://github.com/codebude/QRCoder/wiki/Advanced-usage---PayloadGenerator#modify-girocode-payload-for-bank-transfer
        /// </remarks>
        public byte[] CreateQrGirocode(string iban, string bic, string name, double amount, string communication, bool structured)
        {
            // The double amount is converted to decimal. The Girocode generator validates the
            // IBAN, BIC, amount and text lengths and throws on invalid values.
            QRCoder.PayloadGenerator.Girocode payload = new QRCoder.PayloadGenerator.Girocode(
                iban,
                bic,
                name,
                (decimal)amount,
                communication,
                structured ? QRCoder.PayloadGenerator.Girocode.TypeOfRemittance.Structured : QRCoder.PayloadGenerator.Girocode.TypeOfRemittance.Unstructured);

            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                // No ECC level is passed here: the Girocode payload supplies its own level, which
                // is M as the EPC format requires.
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(payload))
                {
                    using (BitmapByteQRCode code = new BitmapByteQRCode(qrCodeData))
                    {
                        return code.GetGraphic(20);
                    }
                }
            }
        }
    }
}
