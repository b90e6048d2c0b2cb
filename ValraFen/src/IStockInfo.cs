namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface pour la récupérations des informations sur un article dans en stock.
    /// </summary>
    [ComVisible(true)]
    [Guid("9BC83219-BC4A-4F61-9E25-90364C9096AA")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStockInfo
    {
        /// <summary>
        /// Accesseur en lecture sur la référence de l'article
        /// </summary>
        string RefArticle { get; }

        /// <summary>
        /// Accesseur en lecture sur le libellé de l'article
        /// </summary>
        string Libelle { get; }

        /// <summary>
        /// Accesseur en lecture sur le délai de livraison en jours
        /// </summary>
        int DelaiLivFou { get; }

        /// <summary>
        /// Accesseur en lecture sur la quantité en stock
        /// </summary>
        double QuStock { get; }

        /// <summary>
        /// Accesseur en lecture sur la quantité commandée par les clients
        /// </summary>
        double QuCdeCli { get; }

        /// <summary>
        /// Accesseur en lecture sur la quantité commandée aux fournisseurs
        /// </summary>
        double QuCdeFou { get; }
    }
}
