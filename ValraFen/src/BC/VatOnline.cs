namespace ValraFen.BC
{
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Contrôle d'un numéro de TVA par le service REST VIES de l'UE
    /// </summary>
    /// <remarks>
    /// L'url du service est le paramètre "ViesCheckVatUrl" des appSettings.
    /// </remarks>
    public class VatOnline
    {
        /// <summary>
        /// Url du service VIES par défaut
        /// </summary>
        private const string DefaultUrl = "https://ec.europa.eu/taxation_customs/vies/rest-api/check-vat-number";

        public string Name { get; private set; }

        public string Address { get; private set; }

        public string ZipCode { get; private set; }

        public string City { get; private set; }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Interroge le service VIES
        /// </summary>
        /// <param name="country">code pays ISO (2 lettres)</param>
        /// <param name="vatNumber">numéro de TVA sans le code pays</param>
        /// <returns>les informations sur le propriétaire de la TVA</returns>
        public static VatOnline Get(string country, string vatNumber)
        {
            string url = ConfigurationManager.AppSettings["ViesCheckVatUrl"] ?? DefaultUrl;
            CheckVatResponse response = Post<CheckVatRequest, CheckVatResponse>(
                url, new CheckVatRequest { CountryCode = country, VatNumber = vatNumber });

            // L'adresse arrive en lignes, la dernière étant "code postal localité"
            string[] lines = (response.Address ?? string.Empty)
                .Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            string[] zipCity = lines.Length > 0 ? lines[lines.Length - 1].Split(new[] { ' ' }, 2) : new string[0];

            return new VatOnline
            {
                IsValid = response.Valid,
                Name = response.Name,
                Address = string.Join("\n", lines.Take(lines.Length - 1)),
                ZipCode = zipCity.Length > 0 ? zipCity[0] : string.Empty,
                City = zipCity.Length > 1 ? zipCity[1] : string.Empty
            };
        }

        private static TResponse Post<TRequest, TResponse>(string url, TRequest request)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                MemoryStream body = new MemoryStream();
                new DataContractJsonSerializer(typeof(TRequest)).WriteObject(body, request);
                byte[] answer = client.UploadData(url, "POST", body.ToArray());
                return (TResponse)new DataContractJsonSerializer(typeof(TResponse)).ReadObject(new MemoryStream(answer));
            }
        }

        [DataContract]
        private class CheckVatRequest
        {
            [DataMember(Name = "countryCode")]
            public string CountryCode { get; set; }

            [DataMember(Name = "vatNumber")]
            public string VatNumber { get; set; }
        }

        [DataContract]
        private class CheckVatResponse
        {
            [DataMember(Name = "valid")]
            public bool Valid { get; set; }

            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "address")]
            public string Address { get; set; }
        }
    }
}
