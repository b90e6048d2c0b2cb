namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Paramétrage d'un destinataire d'un message
    /// </summary>
    [ComVisible(true)]
    [Guid("34B3212E-4FBF-4D13-BF2C-F1B2B3CE2DBB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMailAddress
    {
        /// <summary>
        /// Accesseur en lecture sur l'ardesse mail d'un destinataire
        /// </summary>
        [DispId(1)]
        string Address { get; }

        /// <summary>
        /// Accesseur en lecture sur le nom affichable d'un destinataire
        /// </summary>
        [DispId(2)]
        string DisplayName { get; }

        /// <summary>
        /// Accesseur en lecture sur un texte formaté <i>"DisplayName" &lt;Address&gt;</i>
        /// </summary>
        [DispId(3)]
        string MailText { get; }

        /// <summary>
        /// Accesseur en lecture sur un texte formaté <i>"DisplayName" [Address]</i>
        /// </summary>
        [DispId(4)]
        string DisplayText { get; }
    }
}
