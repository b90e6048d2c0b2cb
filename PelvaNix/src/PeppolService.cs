/*
 * Wraps the Ibanity e-invoicing client to check whether a Peppol customer accepts a document
 * format, to read supplier details, and to send or fetch invoices and credit notes for the
 * supplier id given at construction. Every public method first gets a client access token through
 * GetTokenAsync, which caches it in _token and refreshes it shortly before expiry, and then makes
 * its API call. Outcomes come back as ActionResult or ActionResult<T> rather than as exceptions.
 * API request errors keep their request id and status code, and any other exception becomes a 500
 * result with a null request id.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using TorlaLor.Logging;
using PelvaNix.Models;
using Invoice = Ibanity.Apis.Client.Products.eInvoicing.Models.PeppolInvoice;
using CreditNote = Ibanity.Apis.Client.Products.eInvoicing.Models.PeppolCreditNote;
using Supplier = Ibanity.Apis.Client.Products.eInvoicing.Models.Supplier;
using Ibanity.Apis.Client;
using Ibanity.Apis.Client.Http;
using Ibanity.Apis.Client.Products.eInvoicing.Models;


namespace PelvaNix
{
    /// <summary>
    /// A result that carries a payload on success; unlike the models' ActionResult, it has no
    /// document status or transmission fields.
    /// </summary>
    public class ActionResult<T> where T : class
    {
        public string RequestId { get; }
        public HttpStatusCode StatusCode { get; }
        public string ErrorText { get; }
        public bool Success { get; }

        /// <summary>
        /// Only the success constructor sets this; the error constructor leaves it null, so check
        /// Success before reading it.
        /// </summary>
        public T? Content { get; set; }

        public ActionResult(T content)
        {
            RequestId = null;
            StatusCode = HttpStatusCode.OK;
            ErrorText = null;
            Success = true;
            Content = content;
        }

        /// <summary>
        /// Success follows the status code, so 404 or 500 gives false with Content null.
        /// </summary>
        public ActionResult(string requestId, HttpStatusCode statusCode, string errorText)
        {
            RequestId = requestId;
            StatusCode = statusCode;
            ErrorText = errorText;
            Success = new HttpResponseMessage(StatusCode).IsSuccessStatusCode;
            Content = default;
        }
    }

    public class PeppolService
    {
        /// <summary>
        /// A cached token shared by all calls; it is null until the first GetTokenAsync and is
        /// replaced whenever it is refreshed.
        /// </summary>
        private ClientAccessToken _token;
        private readonly string? _certificatePath;
        private readonly string? _certificatePassword;
        private readonly string? _clientId;
        private readonly string? _clientSecret;
        /// <summary>
        /// The supplier used by SendDocumentAsync and GetDocumentAsync; GetSupplierAsync takes its
        /// own id instead.
        /// </summary>
        private readonly Guid _supplierId;

        /// <summary>
        /// Assigned once in the constructor from the built service, which the null-forgiving uses
        /// below rely on.
        /// </summary>
        protected readonly Ibanity.Apis.Client.Products.eInvoicing.IEInvoicingClient? _eInvoicing;
        private readonly ILogger _logger;

        public PeppolService(
            string? certificatePath,
            string? certificatePassword,
            string? clientId,
            string? clientSecret,
            Guid supplierId)
        {
            this._certificatePath = certificatePath;
            this._certificatePassword = certificatePassword;
            this._clientId = clientId;
            this._clientSecret = clientSecret;
            this._supplierId = supplierId;

            // Configures the client certificate for requests and the client id and secret for
            // OAuth2 token requests; the values are passed on as given, with no null checks here.
            var ibanityService = new IbanityServiceBuilder()
                .SetEndpoint("https://api.ibanity.com")
                .AddClientCertificate(this._certificatePath, this._certificatePassword)
                .AddEInvoicingOAuth2Authentication(this._clientId, this._clientSecret)
                .Build();
            _eInvoicing = ibanityService.EInvoicing;
            _logger = new FileLogger<PeppolService>();
        }

        /// <summary>
        /// Searches for the customer by reference and succeeds only if one of its supported formats
        /// matches both fixed identifiers and a local name equal to the enum name. A mismatch is
        /// returned, not thrown, as a 404 result whose RequestId is the search id.
        /// </summary>
        public async Task<ActionResult> ReachabilityCheckAsync(string customerReference, DocumentType documentType)
        {
            _logger.LogInformation($"Check Recheability: {{CustomerReference: {customerReference}, DocumentType: {documentType}}}");

            var customizationID = "urn:cen.eu:en16931:2017#compliant#urn:fdc:peppol.eu:2017:poacc:billing:3.0";
            var profileId = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";
            // The enum name is used as the format name, so DocumentType.CreditNote gives
            // "CreditNote"; the comparison below is exact and case-sensitive.
            var localName = documentType.ToString();

            var custSearchAttributes = new PeppolCustomerSearch()
            {
                CustomerReference = customerReference
            };
            try
            {
                _logger.LogDebug("Get Token");
                var clientAccessToken = await GetTokenAsync();

                _logger.LogDebug($"Search Customer {customerReference}");
                var csr = await _eInvoicing!.PeppolCustomerSearches.Create(clientAccessToken, custSearchAttributes);

                // One matching entry is enough; an empty format list leads to the 404 branch.
                if (!csr.SupportedDocumentFormats.Any(sdf => sdf.CustomizationId == customizationID && sdf.ProfileId == profileId && sdf.LocalName == localName))
                {
                    var errText = $"Search Customer Failed (404 NotFound): formatError (The customer {customerReference} does not support the specified {localName} format)";
                    _logger.LogError(errText);
                    return new ActionResult(csr.Id.ToString(), HttpStatusCode.NotFound, errText);
                }

                _logger.LogInformation($"Customer {customerReference} is reachable for {documentType}");
                return new ActionResult();
            }
            catch (IbanityRequestException irex)
            {
                _logger.LogError(irex.Message);
                return new ActionResult(irex.RequestId, irex.StatusCode, irex.Message);
            }
            catch (Exception ex)
            {
                // Other failures map to 500 with a null request id.
                _logger.LogError(ex);
                return new ActionResult(null!, HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Reads the supplier named by the argument, not _supplierId, and flattens its
        /// identification and names into a SupplierInfo; a missing PeppolReceiver flag is reported
        /// as false.
        /// </summary>
        public async Task<ActionResult<SupplierInfo>> GetSupplierAsync(Guid supplierId)
        {
            try
            {
                _logger.LogInformation($"Get Supplier: {{SupplierId: {supplierId}}}");
                _logger.LogDebug("Get Token");
                var clientAccessToken = await GetTokenAsync();

                _logger.LogDebug($"Get Supplier {supplierId}");
                var supplier = await _eInvoicing!.Suppliers.Get(clientAccessToken, supplierId);

                return new ActionResult<SupplierInfo>(new SupplierInfo()
                {
                    Id = supplier.Id,
                    VatNumber = supplier.EnterpriseIdentification.VatNumber,
                    EnterpriseNumber = supplier.EnterpriseIdentification.EnterpriseNumber,
                    Names = supplier.Names.Select(n => n.Value).ToArray(),
                    IsPeppolReceiver = supplier.PeppolReceiver ?? false
                });
            }
            catch (IbanityRequestException irex)
            {
                _logger.LogError(irex.Message);
                return new ActionResult<SupplierInfo>(irex.RequestId, irex.StatusCode, irex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Get Supplier {supplierId} Failed");
                return new ActionResult<SupplierInfo>(null!, HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Uploads the file at filePath for the configured supplier and passes its bare file name
        /// alongside it. The returned status string decides Success: "created" gives 200 and true,
        /// while "invalid" gives 500, false, and the response errors as ErrorText.
        /// </summary>
        public async Task<ActionResult> SendDocumentAsync(DocumentType documentType, string filePath)
        {
            // Computed before the try so the catch can include it in its log message.
            var fileName = Path.GetFileName(filePath);
            try
            {
                _logger.LogInformation($"Send Document : {{SupplierId: {_supplierId}, DocumentType: {documentType}, FilePath: {filePath}}}");
                _logger.LogDebug("Get Token");
                var clientAccessToken = await GetTokenAsync();

                ActionResult result;
                if (documentType == DocumentType.Invoice)
                {
                    _logger.LogDebug("Send Invoice " + fileName);
                    var response = await _eInvoicing!.PeppolInvoices.Create(clientAccessToken, _supplierId, fileName, filePath);
                    // If Errors is null, ErrorText is null; Id, CreatedAt and TransmissionId are
                    // copied from the response after construction.
                    result = new ActionResult(response.Status, response.Errors?.ToString())
                    {
                        Id = response.Id,
                        CreatedAt = response.CreatedAt.DateTime,
                        TransmissionId = response.TransmissionId
                    };
                }
                else if (documentType == DocumentType.CreditNote)
                {
                    _logger.LogDebug("Send Credit-Note " + fileName);
                    var response = await _eInvoicing!.PeppolCreditNotes.Create(clientAccessToken, _supplierId, fileName, filePath);
                    result = new ActionResult(response.Status, response.Errors?.ToString())
                    {
                        Id = response.Id,
                        CreatedAt = response.CreatedAt.DateTime,
                        TransmissionId = response.TransmissionId
                    };
                }
                else
                {
                    // Any other document type is thrown here and caught below, so the caller
                    // receives a 500 result rather than an exception.
                    throw new Exception($"Invalid Document Type: {documentType}");

                }
                // A call that completed can still fail here when the reported status is not
                // created, sending or sent.
                if (!result.Success)
                {
                    _logger.LogError("Send Document Failed (" + result.ErrorText + ")");
                }
                else
                {
                    _logger.LogInformation($"Document Sent successfully {{ Id: {result.Id}, TransmissionId: {result.TransmissionId}}}");
                }
                return result;
            }
            catch (IbanityRequestException irex)
            {
                _logger.LogError(irex.Message);
                return new ActionResult(irex.RequestId, irex.StatusCode, irex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Send Document {documentType}, {fileName} Failed");
                return new ActionResult(null!, HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Fetches the current state of a document by id under the configured supplier. Status
        /// mapping and error handling match SendDocumentAsync, so a document that moves from
        /// "sending" to "send-error" turns Success from true to false.
        /// </summary>
        public async Task<ActionResult> GetDocumentAsync(DocumentType documentType, Guid invoiceId)
        {
            try
            {
                _logger.LogInformation($"Get Document: {{SupplierId: {_supplierId}, DocumentType: {documentType}, InvoiceId: {invoiceId}}}");
                _logger.LogDebug("Get Token");
                var clientAccessToken = await GetTokenAsync();

                ActionResult result;
                if (documentType == DocumentType.Invoice)
                {
                    _logger.LogDebug($"Get Invoice {invoiceId}");
                    var response = await _eInvoicing!.PeppolInvoices.Get(clientAccessToken, _supplierId, invoiceId);
                    result =
                        new ActionResult(response.Status, response.Errors?.ToString())
                        {
                            Id = response.Id,
                            CreatedAt = response.CreatedAt.DateTime,
                            TransmissionId = response.TransmissionId
                        };
                }
                else if (documentType == DocumentType.CreditNote)
                {
                    _logger.LogDebug($"Get Credit-Note {invoiceId}");
                    var response = await _eInvoicing!.PeppolCreditNotes.Get(clientAccessToken, _supplierId, invoiceId);
                    result =
                        new ActionResult(response.Status, response.Errors?.ToString())
                        {
                            Id = response.Id,
                            CreatedAt = response.CreatedAt.DateTime,
                            TransmissionId = response.TransmissionId
                        };
                }
                else
                {
                    // As in SendDocumentAsync, an unsupported type ends as a 500 result.
                    throw new Exception($"Invalid Document Type: {documentType}");

                }
                if (!result.Success)
                {
                    _logger.LogError($"Get Document Failed {{TransmissionId: {result.TransmissionId}}} (" + result.ErrorText + ")");
                }
                else
                {
                    _logger.LogInformation("Document retrieved successfully");
                }
                return result;
            }
            catch (IbanityRequestException irex)
            {
                _logger.LogError(irex.Message);
                return new ActionResult(irex.RequestId, irex.StatusCode, irex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Get Document {documentType}, {invoiceId} Failed");
                return new ActionResult(null!, HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the cached token, fetching one on first use and refreshing it once fewer than 30
        /// seconds of validity remain. For example, ValidUntil 20 seconds away gives 20 &lt; 30 and
        /// a refresh, while 5 minutes away gives 300 and reuse. An already expired token gives a
        /// negative value and is refreshed as well.
        /// </summary>
        private async Task<ClientAccessToken> GetTokenAsync()
        {
            if (_token == null)
            {
                _token = await _eInvoicing!.ClientTokenService.GetToken();
                return _token;
            }
            else if (_token.ValidUntil.Subtract(DateTimeOffset.Now).TotalSeconds < 30)
            {
                _token = await _eInvoicing!.ClientTokenService.RefreshToken(_token);
                return _token;
            }
            else
                return _token!;
        }
    }
}
