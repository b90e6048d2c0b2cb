/*
 * COM contract for the Peppol client: Open must succeed first, then the customer check, document
 * send, document lookup and supplier lookup each return a result object that describes the
 * outcome.
 */
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("107DDDCE-1E96-4CCA-AC25-2E3D001A0F9E")]
  public interface IPeppolClient
  {
    [DispId(1)]
    void Open(
      string certificatePath,
      string certificatePassword,
      string clientId,
      string clientSecret,
      string supplierId);

    [DispId(2)]
    PeppolResult CheckCustomer(string customerReference, PeppolDocType documentType);

    [DispId(3)]
    PeppolResult SendDocument(PeppolDocType documentType, string filePath);

    [DispId(4)]
    PeppolResult GetDocument(PeppolDocType documentType, string documentId);

    [DispId(5)]
    PeppolSupplierResult GetSupplier(string supplierId);
  }
}
