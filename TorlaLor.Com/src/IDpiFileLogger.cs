/*
 * Declares the COM contract that DpiFileLogger implements, giving each property and method a fixed
 * dispatch id.
 */
using System.Runtime.InteropServices;
using TorlaLor.Logging;

namespace TorlaLor.Com
{
    /// <summary>
    /// This Guid is the interface id. Because clients bind through the vtable of an IUnknown
    /// interface, reordering, inserting or removing members changes the slots of compiled clients.
    /// </summary>
    [Guid("0A0BFBD4-CE75-4574-A3C7-6BCA9522F438")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IDpiFileLogger
    {
        [DispId(1)] string BrandName { get; set; }
        [DispId(2)] string AppName { get; set; }
        /// <summary>
        /// Exchanged as the enum value's name.
        /// </summary>
        [DispId(3)] string LogLevel { get; set; }
        [DispId(4)] int KeepLogDays { get; set; }
        
        [DispId(101)] bool TryCleanup();
        [DispId(102)] void LogTrace(string source, string message);
        [DispId(103)] void LogDebug(string source, string message);
        [DispId(104)] void LogInformation(string source, string message);
        [DispId(105)] void LogWarning(string source, string message);
        [DispId(106)] void LogError(string source, string message, string exceptionText);
        
        [DispId(107)] string GetLogFile();
        [DispId(108)] string GetLogDir();
    }
}
