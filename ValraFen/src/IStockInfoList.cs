namespace ValraFen
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface pour la liste des informations sur un article dans le stock
    /// </summary>
    [ComVisible(true)]
    [Guid("9717B244-FFBB-4DF5-85AE-6E0AD22CA1AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStockInfoList : IList<IStockInfo>
    {
        /// <summary>
        /// Retourne les informations sur un article dans en stock
        /// </summary>
        /// <param name="refArticle">référence article</param>
        /// <param name="url">url du service web de récupération d'information</param>
        /// <param name="userName">nom d'utilisateur pour l'indentification</param>
        /// <param name="password">mot de passe pour l'indentification</param>
        void Get(string refArticle, string url, string userName, string password);
    }
}
