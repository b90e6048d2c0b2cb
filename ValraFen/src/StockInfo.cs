namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Information sur un article dans le stock
    /// </summary>
    [ComVisible(true)]
    [Guid("595E4B2B-75CB-43F7-9944-50A1FE4E0303")]
    [ProgId("ValraFen.StockInfo")]
    [ClassInterface(ClassInterfaceType.None)]
    public class StockInfo : IStockInfo
    {
        /// <summary>
        /// Accesseur en lecture sur la référence de l'article
        /// </summary>
        public string RefArticle { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le libellé de l'article
        /// </summary>
        public string Libelle { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le délai de livraison en jours
        /// </summary>
        public int DelaiLivFou { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur la quantité en stock
        /// </summary>
        public double QuStock { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur la quantité commandée par les clients
        /// </summary>
        public double QuCdeCli { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur la quantité commandée aux fournisseurs
        /// </summary>
        public double QuCdeFou { get; private set; }

        /// <summary>
        /// Traduit une information en objet COM
        /// </summary>
        /// <param name="info">BC information à traduire</param>
        /// <returns>l'objet COM</returns>
        internal static StockInfo Get(ValraFen.BC.StockInfo info)
        {
            // This factory wraps the BC object into the COM-visible type.
            return new StockInfo(info);
        }

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="StockInfo"/>
        /// </summary>
        /// <param name="info">BC information à traduire</param>
        internal StockInfo(ValraFen.BC.StockInfo info)
        {
            this.RefArticle = info.RefArticle;
            this.Libelle = info.Libelle;
            this.DelaiLivFou = info.DelaiLivFou;
            // Quantities are doubles, so fractional amounts are kept as they are.
            this.QuStock = info.QuStock;
            this.QuCdeCli = info.QuCdeCli;
            this.QuCdeFou = info.QuCdeFou;
        }
    }
}
