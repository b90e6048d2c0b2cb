namespace ValraFen.BC
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information sur un article dans le stock, telle que la donne le service web
    /// </summary>
    [DataContract]
    public class StockInfo
    {
        [DataMember]
        public string RefArticle { get; set; }

        [DataMember]
        public string Libelle { get; set; }

        [DataMember]
        public int DelaiLivFou { get; set; }

        [DataMember]
        public double QuStock { get; set; }

        [DataMember]
        public double QuCdeCli { get; set; }

        [DataMember]
        public double QuCdeFou { get; set; }
    }
}
