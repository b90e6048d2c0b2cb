/*
 * Document states for COM callers, numbered from zero in declaration order for the client's
 * numeric cast.
 */
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
  [ComVisible(true)]
  [Guid("A162FF43-A261-462E-BB37-9A5BB9AFD778")]
  public enum PeppolDocStatus
  {
    None,
    Created,
    Sending,
    Sent,
    Invalid,
    SendError,
    Undefined,
    CliNotFound,
    DocNotFound,
  }
}
