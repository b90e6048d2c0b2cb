/*
 * Wraps an asynchronous Peppol service in a synchronous COM class. Open sets the TLS versions for
 * the whole process and builds the service from certificate and client credentials. Every other
 * call first checks that Open has succeeded. It then runs the service's async call on the thread
 * pool, blocks until that call ends and maps the ActionResult to a COM result object. Every
 * exception is logged to file and rethrown.
 */
using TorlaLor.Logging;
using PelvaNix.Models;
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [Guid("B1BF9BD9-E960-4238-AC83-4BEA21ADA90C")]
  [ProgId("PelvaNix.Com.PeppolClient")]
  [ClassInterface(ClassInterfaceType.None)]
  public class PeppolClient : IPeppolClient
  {
    /// <summary>
    /// Stays null until Open succeeds; a failed Open leaves any earlier service in place.
    /// </summary>
    private PeppolService _service;
    private readonly ILogger _logger;

    public PeppolClient()
    {
      this._logger = new FileLogger<PeppolClient>();
    }

    public void Open(
      string certificatePath,
      string certificatePassword,
      string clientId,
      string clientSecret,
      string supplierId)
    {
      try
      {
        // ServicePointManager.SecurityProtocol is static, so this changes the protocols for every
        // connection in the process.
        this.SetSecurityProtocolType(SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13);
        // new Guid throws on a malformed or null supplierId, and that exception is logged and
        // rethrown.
        this._service = new PeppolService(certificatePath, certificatePassword, clientId, clientSecret, new Guid(supplierId));
      }
      catch (Exception ex)
      {
        this._logger.LogError(ex);
        throw;
      }
    }

    public PeppolResult CheckCustomer(
      string customerReference,
      PeppolDocType documentType)
    {
      try
      {
        this.CheckOpen();
        ActionResult result = null;
        // Task.Run runs the call on a pool thread with no synchronization context, so its awaits
        // do not need the blocked caller thread; failures reach the catch wrapped in
        // AggregateException.
        Task.Run(async () => result = await this._service.ReachabilityCheckAsync(customerReference, (DocumentType) documentType)).Wait();
        // readDoc false: a 404 here becomes CliNotFound.
        return this.CreatePeppolResult(result, false);
      }
      catch (Exception ex)
      {
        this._logger.LogError(ex);
        throw;
      }
    }

    public PeppolResult SendDocument(PeppolDocType documentType, string filePath)
    {
      try
      {
        this.CheckOpen();
        ActionResult result = null;
        Task.Run(async () => result = await this._service.SendDocumentAsync((DocumentType) documentType, filePath)).Wait();
        return this.CreatePeppolResult(result, false);
      }
      catch (Exception ex)
      {
        this._logger.LogError(ex);
        throw;
      }
    }

    public PeppolResult GetDocument(PeppolDocType documentType, string documentId)
    {
      try
      {
        this.CheckOpen();
        Guid id;
        // A malformed id gives a failed result with status Invalid, and the service is not called.
        if (!Guid.TryParse(documentId, out id))
          return new PeppolResult()
          {
            Success = false,
            ErrorText = "Invalid documentId: '" + documentId + "' is not a valid Guid",
            DocStatus = PeppolDocStatus.Invalid,
            Id = documentId
          };
        ActionResult result = null;
        Task.Run(async () => result = await this._service.GetDocumentAsync((DocumentType) documentType, id)).Wait();
        // readDoc true: a 404 becomes DocNotFound.
        return this.CreatePeppolResult(result, true);
      }
      catch (Exception ex)
      {
        this._logger.LogError(ex);
        throw;
      }
    }

    public PeppolSupplierResult GetSupplier(string supplierId)
    {
      try
      {
        this.CheckOpen();
        ActionResult<SupplierInfo> result = null;
        Task.Run(async () => result = await this._service.GetSupplierAsync(new Guid(supplierId))).Wait();
        return this.CreatePeppolSupplierResult(result);
      }
      catch (Exception ex)
      {
        this._logger.LogError(ex);
        throw;
      }
    }

    /// <summary>
    /// A 404 maps to CliNotFound or DocNotFound, depending on readDoc; any other status casts the
    /// service's document status by number.
    /// </summary>
    private PeppolResult CreatePeppolResult(ActionResult result, bool readDoc)
    {
      return new PeppolResult()
      {
        Success = result.Success,
        ErrorText = result.ErrorText,
        Id = result.Id?.ToString(),
        DocStatus = result.StatusCode == HttpStatusCode.NotFound ? (!readDoc ? PeppolDocStatus.CliNotFound : PeppolDocStatus.DocNotFound) : (PeppolDocStatus) result.DocStatus
      };
    }

    /// <summary>
    /// When Content is null, SupplierId becomes an empty string through string.Format, the other
    /// details are null and IsPeppolReceiver is false. Names "A" and "B" become "A; B".
    /// </summary>
    private PeppolSupplierResult CreatePeppolSupplierResult(ActionResult<SupplierInfo> result)
    {
      return new PeppolSupplierResult()
      {
        Success = result.Success,
        ErrorText = result.ErrorText,
        RequestId = result.RequestId,
        Status = string.Format("{0}", result.StatusCode),
        SupplierId = string.Format("{0}", result.Content?.Id),
        VatNumber = result.Content?.VatNumber,
        EnterpriseNumber = result.Content?.EnterpriseNumber,
        Names = result.Content != null ? string.Join("; ", result.Content.Names) : null,
        IsPeppolReceiver = result.Content?.IsPeppolReceiver ?? false
      };
    }

    private void CheckOpen()
    {
      if (this._service == null)
        throw new ApplicationException("Operation not allowed on Closed " + nameof (PeppolClient));
    }

    private void SetSecurityProtocolType(SecurityProtocolType spt)
    {
      if (ServicePointManager.SecurityProtocol == spt)
        return;
      ServicePointManager.SecurityProtocol = spt;
    }
  }
}
