namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface pour la fabrique de code QR
    /// </summary>
    [ComVisible(true)]
    [Guid("8E71EC32-A967-4765-9923-C392C36CA6FC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IQrCodeBuilder
    {
        /// <summary>
        /// Créer une codification de type URL
        /// </summary>
        /// <param name="url">url</param>
        /// <returns>le graphique associé</returns>
        [DispId(1)]
        byte[] CreateQrUrl(string url);

        /// <summary>
        /// Créer une codification de type PhoneNumber
        /// </summary>
        /// <param name="phoneNumber">numéro de téléphone</param>
        /// <returns>le graphique associé</returns>
        [DispId(2)]
        byte[] CreateQrPhoneNumber(string phoneNumber);

        /// <summary>
        /// Créer une codification de type Mail
        /// </summary>
        /// <param name="mailAddress">adresse mail</param>
        /// <param name="subject">sujet du message</param>
        /// <param name="message">texte du message</param>
        /// <returns>le graphique associé</returns>
        [DispId(3)]
        byte[] CreateQrMail(string mailAddress, string subject, string message);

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
        [DispId(4)]
        byte[] CreateQrGirocode(string iban, string bic, string name, double amount, string communication, bool structured);
    }
}
