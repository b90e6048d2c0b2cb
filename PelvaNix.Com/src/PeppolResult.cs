/*
 * Property bag for IPeppolResult; with ClassInterfaceType.None, COM reaches it only through that
 * interface, and the client fills it from each service result.
 */
using System;
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
    [ComVisible(true)]
    [Guid("04D79F07-2C2B-4615-B3EC-13B6AC73A4BF")]
    [ProgId("PelvaNix.Com.PeppolResult")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PeppolResult : IPeppolResult
    {
        public bool Success { get; set; }
        public string ErrorText { get; set; }
        public string Id { get; set; }
        public PeppolDocStatus DocStatus { get; set; }
    }
}
