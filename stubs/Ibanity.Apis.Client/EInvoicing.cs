/*
 * Stand-in for the e-invoicing product of Ibanity.Apis.Client: see Client.cs.
 */
namespace Ibanity.Apis.Client.Products.eInvoicing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Http;
    using Models;

    public interface IEInvoicingClient
    {
        ClientTokenService ClientTokenService { get; }
        PeppolCustomerSearches PeppolCustomerSearches { get; }
        Suppliers Suppliers { get; }
        PeppolDocuments<PeppolInvoice> PeppolInvoices { get; }
        PeppolDocuments<PeppolCreditNote> PeppolCreditNotes { get; }
    }

    internal class EInvoicingClient : IEInvoicingClient
    {
        public EInvoicingClient(string clientId, string clientSecret)
        {
            ClientTokenService = new ClientTokenService(clientId, clientSecret);
            PeppolCustomerSearches = new PeppolCustomerSearches(ClientTokenService);
            Suppliers = new Suppliers(ClientTokenService);
            PeppolInvoices = new PeppolDocuments<PeppolInvoice>(ClientTokenService, Suppliers, "Invoice");
            PeppolCreditNotes = new PeppolDocuments<PeppolCreditNote>(ClientTokenService, Suppliers, "CreditNote");
        }

        public ClientTokenService ClientTokenService { get; }
        public PeppolCustomerSearches PeppolCustomerSearches { get; }
        public Suppliers Suppliers { get; }
        public PeppolDocuments<PeppolInvoice> PeppolInvoices { get; }
        public PeppolDocuments<PeppolCreditNote> PeppolCreditNotes { get; }

        internal static XElement Data(string fileName)
            => XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName)).Root;
    }

    public class ClientTokenService
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly HashSet<string> _issued = new HashSet<string>();

        internal ClientTokenService(string clientId, string clientSecret)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public Task<ClientAccessToken> GetToken()
        {
            // Here any non-empty id and secret get a token, whereas the real service checks them
            // against the registered client and refuses wrong ones.
            if (string.IsNullOrEmpty(_clientId) || string.IsNullOrEmpty(_clientSecret))
                throw new IbanityRequestException(HttpStatusCode.Unauthorized, "invalid_client");
            return Task.FromResult(Issue());
        }

        public Task<ClientAccessToken> RefreshToken(ClientAccessToken token)
        {
            Check(token);
            return Task.FromResult(Issue());
        }

        private ClientAccessToken Issue()
        {
            var token = new ClientAccessToken { AccessToken = Guid.NewGuid().ToString("N"), ValidUntil = DateTimeOffset.Now.AddMinutes(5) };
            _issued.Add(token.AccessToken);
            return token;
        }

        internal void Check(ClientAccessToken token)
        {
            // A token counts here only if this same instance issued it, so one obtained by another
            // EInvoicingClient or another process is refused, unlike a real OAuth2 access token,
            // which any holder can use until it expires.
            if (token == null || !_issued.Contains(token.AccessToken) || token.ValidUntil < DateTimeOffset.Now)
                throw new IbanityRequestException(HttpStatusCode.Unauthorized, "invalid_token");
        }
    }

    public class PeppolCustomerSearches
    {
        private readonly ClientTokenService _tokens;

        internal PeppolCustomerSearches(ClientTokenService tokens)
        {
            _tokens = tokens;
        }

        /// <summary>The formats that the participant supports; none for an unknown reference.</summary>
        public Task<PeppolCustomerSearchResponse> Create(ClientAccessToken token, PeppolCustomerSearch search)
        {
            _tokens.Check(token);
            var participant = EInvoicingClient.Data("participants.xml").Elements("participant")
                .FirstOrDefault(p => (string)p.Attribute("reference") == search.CustomerReference);
            return Task.FromResult(new PeppolCustomerSearchResponse
            {
                Id = Guid.NewGuid(),
                SupportedDocumentFormats = (participant?.Elements("format") ?? Enumerable.Empty<XElement>()).Select(f => new SupportedDocumentFormat
                {
                    CustomizationId = (string)f.Attribute("customizationId"),
                    ProfileId = (string)f.Attribute("profileId"),
                    LocalName = (string)f.Attribute("localName")
                }).ToList()
            });
        }
    }

    public class Suppliers
    {
        private readonly ClientTokenService _tokens;

        internal Suppliers(ClientTokenService tokens)
        {
            _tokens = tokens;
        }

        public Task<Supplier> Get(ClientAccessToken token, Guid supplierId)
        {
            _tokens.Check(token);
            var supplier = EInvoicingClient.Data("suppliers.xml").Elements("supplier")
                .FirstOrDefault(s => (Guid)s.Attribute("id") == supplierId);
            if (supplier == null)
                throw new IbanityRequestException(HttpStatusCode.NotFound, $"supplier {supplierId} not found");
            return Task.FromResult(new Supplier
            {
                Id = supplierId,
                EnterpriseIdentification = new EnterpriseIdentification
                {
                    VatNumber = (string)supplier.Attribute("vatNumber"),
                    EnterpriseNumber = (string)supplier.Attribute("enterpriseNumber")
                },
                Names = supplier.Elements("name").Select(n => new SupplierName { Value = n.Value }).ToList(),
                PeppolReceiver = (bool?)supplier.Attribute("peppolReceiver")
            });
        }
    }

    /// <summary>The invoices or the credit notes of the suppliers.</summary>
    public class PeppolDocuments<T> where T : PeppolDocument, new()
    {
        private const string UblNamespace = "urn:oasis:names:specification:ubl:schema:xsd:";
        private readonly ClientTokenService _tokens;
        private readonly Suppliers _suppliers;
        private readonly string _rootName;

        internal PeppolDocuments(ClientTokenService tokens, Suppliers suppliers, string rootName)
        {
            _tokens = tokens;
            _suppliers = suppliers;
            _rootName = rootName;
        }

        public async Task<T> Create(ClientAccessToken token, Guid supplierId, string fileName, string filePath)
        {
            await _suppliers.Get(token, supplierId);
            var document = new T { Id = Guid.NewGuid(), CreatedAt = DateTimeOffset.Now };
            XName root;
            try
            {
                root = XDocument.Load(filePath).Root.Name;
            }
            catch (System.Xml.XmlException ex)
            {
                document.Status = "invalid";
                document.Errors = $"{fileName}: not XML ({ex.Message})";
                return document;
            }

            if (root != XName.Get(_rootName, UblNamespace + _rootName + "-2"))
            {
                document.Status = "invalid";
                document.Errors = $"{fileName}: the root element is {root}, not a UBL {_rootName}";
                return document;
            }

            document.Status = "created";
            document.TransmissionId = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Folder(supplierId));
            File.WriteAllLines(Path.Combine(Folder(supplierId), document.Id.ToString()),
                new[] { document.Status, document.TransmissionId, document.CreatedAt.ToString("o") });
            return document;
        }

        public Task<T> Get(ClientAccessToken token, Guid supplierId, Guid documentId)
        {
            _tokens.Check(token);
            var file = Path.Combine(Folder(supplierId), documentId.ToString());
            if (!File.Exists(file))
                throw new IbanityRequestException(HttpStatusCode.NotFound, $"{_rootName} {documentId} not found");
            var lines = File.ReadAllLines(file);
            return Task.FromResult(new T
            {
                Id = documentId,
                Status = lines[0],
                TransmissionId = lines[1],
                CreatedAt = DateTimeOffset.Parse(lines[2])
            });
        }

        private string Folder(Guid supplierId)
            => Path.Combine(Path.GetTempPath(), "Ibanity.Apis.Client", supplierId.ToString(), _rootName);
    }
}

namespace Ibanity.Apis.Client.Products.eInvoicing.Models
{
    using System;
    using System.Collections.Generic;

    public class PeppolCustomerSearch
    {
        public string CustomerReference { get; set; }
    }

    public class PeppolCustomerSearchResponse
    {
        public Guid Id { get; set; }
        public List<SupportedDocumentFormat> SupportedDocumentFormats { get; set; }
    }

    public class SupportedDocumentFormat
    {
        public string CustomizationId { get; set; }
        public string ProfileId { get; set; }
        public string LocalName { get; set; }
    }

    public class Supplier
    {
        public Guid Id { get; set; }
        public EnterpriseIdentification EnterpriseIdentification { get; set; }
        public List<SupplierName> Names { get; set; }
        public bool? PeppolReceiver { get; set; }
    }

    public class EnterpriseIdentification
    {
        public string VatNumber { get; set; }
        public string EnterpriseNumber { get; set; }
    }

    public class SupplierName
    {
        public string Value { get; set; }
    }

    public abstract class PeppolDocument
    {
        public Guid Id { get; set; }
        public string Status { get; set; }
        public string Errors { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public string TransmissionId { get; set; }
    }

    public class PeppolInvoice : PeppolDocument
    {
    }

    public class PeppolCreditNote : PeppolDocument
    {
    }
}
