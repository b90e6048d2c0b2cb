/*
 * COM view of one operation's outcome: a success flag, any error text, the id as a string and the
 * document status.
 */
using System;
using System.Runtime.InteropServices;

namespace PelvaNix.Com
{
    [ComVisible(true)]
    [Guid("CFB1FCB4-8634-4189-A1B6-A91B2857480B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPeppolResult
    {
        [DispId(1)]
        bool Success { get; set; }
        [DispId(2)]
        string ErrorText { get; set; }
        [DispId(3)]
        string Id { get; set; }
        [DispId(4)]
        PeppolDocStatus DocStatus { get; set; }
    }
}
