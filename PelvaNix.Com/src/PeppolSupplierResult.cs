/*
 * Property bag for IPeppolSupplierResult. It also carries Status, the service's HTTP status code
 * as text such as "NotFound", which that interface does not declare.
 */
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [Guid("A1F245FD-80CA-49D1-8813-6EB539A1E228")]
  [ProgId("PelvaNix.Com.PeppolSupplierResult")]
  [ClassInterface(ClassInterfaceType.None)]
  public class PeppolSupplierResult : IPeppolSupplierResult
  {
    public bool Success { get; set; }

    public string ErrorText { get; set; }

    public string RequestId { get; set; }

    public string Status { get; set; }

    public string SupplierId { get; set; }

    public string VatNumber { get; set; }

    public string EnterpriseNumber { get; set; }

    public string Names { get; set; }

    public bool IsPeppolReceiver { get; set; }
  }
}
