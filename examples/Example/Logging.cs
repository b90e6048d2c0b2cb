/*
 * Verbs for TorlaLor.Com: the logger as a COM caller uses it. BrandName, AppName and LogLevel come
 * from App.config; LOGLEVEL in the environment overrides the level by name.
 */
using System;
using TorlaLor.Com;

namespace Example
{
    internal static partial class Program
    {
        /// <summary>
        /// Each verb builds its own logger; an unset or empty LOGLEVEL leaves the level that the
        /// logger already has.
        /// </summary>
        private static IDpiFileLogger NewLogger()
        {
            IDpiFileLogger logger = new DpiFileLogger();
            var level = Environment.GetEnvironmentVariable("LOGLEVEL");
            if (!string.IsNullOrEmpty(level))
                logger.LogLevel = level;
            return logger;
        }

        // log LEVEL SOURCE MESSAGE
        private static int Log(string[] args)
        {
            var logger = NewLogger();
            string level = args[1], source = args[2], message = args[3];
            // Level names match case-sensitively, so "error" falls to the default and throws; only
            // Error takes a fifth argument, and it passes null when that argument is missing.
            switch (level)
            {
                case "Trace": logger.LogTrace(source, message); break;
                case "Debug": logger.LogDebug(source, message); break;
                case "Information": logger.LogInformation(source, message); break;
                case "Warning": logger.LogWarning(source, message); break;
                case "Error": logger.LogError(source, message, args.Length > 4 ? args[4] : null); break;
                default: throw new ArgumentException("unknown level " + level);
            }

            // This is read after the write, so it shows the level in force, including any LOGLEVEL
            // override.
            Console.WriteLine($"level {logger.LogLevel}, file {logger.GetLogFile()}");
            return 0;
        }

        // cleanup
        private static int Cleanup(string[] args)
        {
            var logger = NewLogger();
            // A false result from TryCleanup only changes the message; the verb still returns 0.
            Console.WriteLine($"cleanup of {logger.GetLogDir()} (keep {logger.KeepLogDays} days): {(logger.TryCleanup() ? "ok" : "some files not deleted")}");
            return 0;
        }
    }
}
