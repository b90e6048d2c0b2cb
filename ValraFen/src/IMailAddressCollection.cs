namespace ValraFen
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Paramétrage de la liste des destinataires d'un message
    /// </summary>
    [ComVisible(true)]
    [Guid("2A57F717-CB25-4FA3-912B-20186BC11D84")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMailAddressCollection
    {
        /// <summary>
        /// Accesseur en lecture unitaire sur une adresse mail
        /// </summary>
        /// <param name="index">index dans la collection</param>
        /// <returns>l'adresse mail</returns>
        [DispId(0)]
        IMailAddress this[int index] { get; }

        /// <summary>
        /// Accesseur en lecture sur le nombre d'éléments dans la collection
        /// </summary>
        [DispId(1)]
        int Count { get; }

        /// <summary>
        /// Accesseur sur le texte à concaténer
        /// </summary>
        [DispId(2)]
        string AddressesString { get; set; }

        /// <summary>
        /// Accesseur en lecture sur le texte à afficher sur le message
        /// </summary>
        [DispId(3)]
        string DisplayAddressesString { get; }

        /// <summary>
        /// Ajoute un destinataire à la liste
        /// </summary>
        /// <param name="address">adresse mail du destinataire</param>
        /// <param name="displayName">nom du destinataire</param>
        [DispId(4)]
        void Add(string address, string displayName);

        /// <summary>
        /// Supprime un destinataire de la liste
        /// </summary>
        /// <param name="index">index dans la collection</param>
        [DispId(5)]
        void Remove(int index);

        /// <summary>
        /// Vide la collection
        /// </summary>
        [DispId(6)]
        void Clear();

        /// <summary>
        /// Retourn un IEnumerator sur la liste
        /// </summary>
        /// <returns>un IEnumerator</returns>
        [DispId(-4)]
        IEnumerator GetEnumerator();
    }
}
