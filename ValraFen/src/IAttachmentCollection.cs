namespace ValraFen
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Paramétrage de la liste de fichiers en attachement
    /// </summary>
    [ComVisible(true)]
    [Guid("ABAEB1E4-F7C3-4CEF-B6AF-1A373D2A4182")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAttachmentCollection
    {
        /// <summary>
        /// Accesseur de lecture
        /// </summary>
        /// <param name="index">index dans la collection</param>
        /// <returns>le nom du fichier en attachement</returns>
        [DispId(0)]
        string this[int index] { get; }

        /// <summary>
        /// Accesseur en lecture sur le nombre de fichiers en attachement
        /// </summary>
        [DispId(1)]
        int Count { get; }

        /// <summary>
        /// Ajoute un fichier attachement
        /// </summary>
        /// <param name="filePath">chemin sur le fichier</param>
        [DispId(2)]
        void Add(string filePath);

        /// <summary>
        /// Supprime des pièces jointes
        /// </summary>
        /// <param name="index">index de l'élément à supprimer</param>
        [DispId(3)]
        void Remove(int index);

        /// <summary>
        /// Nettoie la liste
        /// </summary>
        [DispId(4)]
        void Clear();

        /// <summary>
        /// Permet de parcourir la liste
        /// </summary>
        /// <returns>un IEnumerator</returns>
        [DispId(-4)]
        IEnumerator GetEnumerator();
    }
}
