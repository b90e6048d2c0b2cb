namespace ValraFen.BC
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Text;

    /// <summary>
    /// Liste des informations sur un article dans le stock
    /// </summary>
    /// <remarks>
    /// Le service web répond à GET url?refArticle=... (authentification HTTP basic) par un tableau
    /// JSON d'objets RefArticle, Libelle, DelaiLivFou, QuStock, QuCdeCli, QuCdeFou.
    /// </remarks>
    public class StockInfoList : List<StockInfo>
    {
        /// <summary>
        /// Interroge le service web sur un article
        /// </summary>
        /// <param name="refArticle">référence article</param>
        /// <param name="url">url du service web</param>
        /// <param name="userName">nom d'utilisateur pour l'indentification</param>
        /// <param name="password">mot de passe pour l'indentification</param>
        /// <returns>les informations de stock de l'article</returns>
        public static StockInfoList Get(string refArticle, string url, string userName, string password)
        {
            using (WebClient client = new WebClient())
            {
                string login = Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + login;
                client.QueryString["refArticle"] = refArticle;
                byte[] answer = client.DownloadData(url);
                return (StockInfoList)new DataContractJsonSerializer(typeof(StockInfoList)).ReadObject(new MemoryStream(answer));
            }
        }
    }
}
