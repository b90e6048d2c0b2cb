/*
 * Document kinds, cast by number to the service's DocumentType.
 */
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [Guid("6D7B20D4-F6A6-4DEE-8F8E-7D93E221E727")]
  public enum PeppolDocType
  {
    Invoice,
    CreditNote,
  }
}
