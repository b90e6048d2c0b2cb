namespace ValraFen
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Liste des informations sur un article dans le stock
    /// </summary>
    [ComVisible(true)]
    [Guid("E9B7A56E-D7C9-46B3-BA0E-BDBCB56D9D95")]
    [ProgId("ValraFen.StockInfoList")]
    [ClassInterface(ClassInterfaceType.None)]
    public class StockInfoList : List<IStockInfo>, IStockInfoList
    {
        /// <summary>
        /// Retourne les informations sur un article dans en stock
        /// </summary>
        /// <param name="refArticle">référence article</param>
        /// <param name="url">url du service web de récupération d'information</param>
        /// <param name="userName">nom d'utilisateur pour l'indentification</param>
        /// <param name="password">mot de passe pour l'indentification</param>
        public void Get(string refArticle, string url, string userName, string password)
        {
            // Results are appended, and the list is not cleared beforehand, so calling Get twice
            // accumulates the entries.
            ValraFen.BC.StockInfoList infos = ValraFen.BC.StockInfoList.Get(refArticle, url, userName, password);
            foreach (ValraFen.BC.StockInfo info in infos)
            {
                // Each BC item is wrapped so that COM clients see only IStockInfo.
                this.Add(StockInfo.Get(info));
            }
        }
    }
}
