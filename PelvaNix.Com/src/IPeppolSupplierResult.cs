/*
 * COM view of a supplier lookup: a success flag and error text, the request id, and supplier
 * details flattened to strings, with a flag for whether the supplier receives Peppol documents.
 */
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [Guid("C7D399C6-7DB1-49D2-B45A-59D184940ABF")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPeppolSupplierResult
  {
    [DispId(1)]
    bool Success { get; set; }

    [DispId(2)]
    string ErrorText { get; set; }

    [DispId(3)]
    string RequestId { get; set; }

    [DispId(4)]
    string SupplierId { get; set; }

    [DispId(5)]
    string VatNumber { get; set; }

    [DispId(6)]
    string EnterpriseNumber { get; set; }

    [DispId(7)]
    string Names { get; set; }

    [DispId(8)]
    bool IsPeppolReceiver { get; set; }
  }
}
