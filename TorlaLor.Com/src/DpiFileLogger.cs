/*
 * Exposes a file logger to COM clients through IDpiFileLogger by forwarding every member to one
 * FileLogger<DpiFileLogger> created in the constructor. Brand, application name, level and
 * retention settings pass straight through. The log methods take the source as an argument and
 * assign it to the logger's Source property before each write.
 */
using System;
using System.Runtime.InteropServices;
using TorlaLor.Logging;

namespace TorlaLor.Com
{
    [Guid("55FBA80A-13D0-4CC5-BDD6-109135434054")]
    [ComVisible(true)]
    [ProgId("TorlaLor.Com.DpiFileLogger")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DpiFileLogger : IDpiFileLogger
    {
        /// <summary>
        /// Each COM object gets its own logger instance, and all its settings and Source
        /// assignments land on it.
        /// </summary>
        private readonly ILogger _logger;

        public DpiFileLogger()
        {
            _logger = new FileLogger<DpiFileLogger>();
        }

        public string BrandName
        {
            get => _logger.BrandName;
            set => _logger.BrandName = value;
        }

        public string AppName
        {
            get => _logger.AppName;
            set => _logger.AppName = value;
        }

        public string LogLevel
        {
            get => _logger.LogLevel.ToString();
            // Enum.Parse here is case-sensitive, so "Debug" matches but "debug" throws
            // ArgumentException; null throws, and a numeric string such as "2" also parses.
            set => _logger.LogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), value);
        }

        public int KeepLogDays
        {
            get => _logger.KeepLogDays;
            set => _logger.KeepLogDays = value;
        }

        public bool TryCleanup()
        {
            return _logger.TryCleanup();
        }

        public void LogTrace(string source, string message)
        {
            // Source is set first so that the entry written on the next line carries this caller's
            // source.
            _logger.Source = source;
            _logger.LogTrace(message);
        }

        public void LogDebug(string source, string message)
        {
            _logger.Source = source;
            _logger.LogDebug(message);
        }

        public void LogInformation(string source, string message)
        {
            _logger.Source = source;
            _logger.LogInformation(message);
        }

        public void LogWarning(string source, string message)
        {
            _logger.Source = source;
            _logger.LogWarning(message);
        }

        public void LogError(string source, string message, string exceptionText)
        {
            _logger.Source = source;
            _logger.LogError(message, exceptionText);
        }

        public string GetLogFile()
        {
            return _logger.GetLogFile();
        }

        public string GetLogDir()
        {
            return _logger.GetLogDir();
        }
    }
}
