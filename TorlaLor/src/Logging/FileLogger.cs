/*
 * Writes timestamped log lines to a per-day, per-user text file under the common application data
 * folder, in one subfolder per brand and another per application. The constructor reads names,
 * minimum level and retention from app settings. Each Log method filters by level and then hands
 * off to LogText, which builds the line, gets its path from GetLogFile and appends it. GetLogDir
 * creates the folders on demand, so every write and every cleanup passes through it first.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace TorlaLor.Logging
{
    /// <summary>
    /// Settings are mutable properties, so callers can change the level, names or retention after
    /// construction.
    /// </summary>
    public interface ILogger
    {
        string BrandName { get; set; }
        string AppName { get; set; }
        LogLevel LogLevel { get; set; }
        int KeepLogDays { get; set; }
        string Source { get; set; }
        bool TryCleanup();
        string GetLogDir();
        string GetLogFile();
        void LogDebug(string message);
        void LogError(string message, string exceptionText = null);
        void LogError(Exception exception, string message = null);
        void LogInformation(string message);
        void LogTrace(string message);
        void LogWarning(string message);
    }

    /// <summary>
    /// Levels are compared by declared order: a logger writes its own level and every later one,
    /// and None, being last, silences all messages.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        None
    }

    public class FileLogger<T> : ILogger where T : class
    {
        // Implémentation de l'interface ILogger

        public string BrandName { get; set; }
        public string AppName { get; set; }
        public LogLevel LogLevel { get; set; }
        public int KeepLogDays { get; set; }
        public string Source { get; set; }

        /// <summary>
        /// Missing or unparsable settings fall back to defaults, and Enum.TryParse also accepts
        /// numeric text, so "3" gives Warning. Source is only the simple name of T, e.g.
        /// FileLogger&lt;OrderService&gt; tags lines with OrderService.
        /// </summary>
        public FileLogger()
        {
            BrandName = ConfigurationManager.AppSettings["BrandName"] ?? "Example Software";
            AppName = ConfigurationManager.AppSettings["AppName"] ?? "MyApplication";
            LogLevel = Enum.TryParse<LogLevel>(ConfigurationManager.AppSettings["LogLevel"], out var lvl) ? lvl : LogLevel.Information;
            KeepLogDays = int.TryParse(ConfigurationManager.AppSettings["KeepLogDays"], out var days) ? days : 30;
            Source = typeof(T).Name;
        }

        // --- nettoyage ---
        public bool TryCleanup()
        {
            var dir = GetLogDir();
            // Cutoff is midnight today minus KeepLogDays, so with 30 only files last written more
            // than 30 calendar days ago are deleted; every file in the folder is checked, whatever
            // its name.
            var cutoff = DateTime.Today.AddDays(-KeepLogDays);

            bool ok = true;
            foreach (var f in Directory.GetFiles(dir))
            {
                try
                {
                    if (File.GetLastWriteTime(f) < cutoff)
                        File.Delete(f);
                }
                catch (Exception)
                {
                    // A failing file is skipped so the rest are still checked; the result only
                    // says whether any failed.
                    ok = false;
                }
            }
            return ok;
        }

        // --- écriture ---
        public void LogTrace(string message)
        {
            if (LogLevel > LogLevel.Trace) return;
            LogText(message, null, LogLevel.Trace);
        }

        public void LogDebug(string message)
        {
            if (LogLevel > LogLevel.Debug) return;
            LogText(message, null, LogLevel.Debug);
        }

        public void LogInformation(string message)
        {
            // Example: with LogLevel Warning, Warning > Information, so the call returns without
            // touching disk.
            if (LogLevel > LogLevel.Information) return;
            LogText(message, null, LogLevel.Information);
        }

        public void LogWarning(string message)
        {
            if (LogLevel > LogLevel.Warning) return;
            LogText(message, null, LogLevel.Warning);
        }

        public void LogError(string message, string exceptionText = null)
        {
            if (LogLevel > LogLevel.Error) return;
            // A null or empty exceptionText adds no exception block; otherwise the text is wrapped
            // in a plain Exception so it prints through the same path.
            Exception ex = string.IsNullOrEmpty(exceptionText) ? null : new Exception(exceptionText);
            LogText(message, ex, LogLevel.Error);
        }

        public void LogError(Exception exception, string message = null)
        {
            if (LogLevel > LogLevel.Error) return;
            LogText(message, exception, LogLevel.Error);
        }

        private void LogText(string message, Exception exception, LogLevel logLevel)
        {
            var file = GetLogFile();
            // Fields are separated by pipes: local time with four fraction digits, upper-case
            // level, Source, then the message; a null message leaves the last field empty.
            var text = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.ffff}|{logLevel.ToString().ToUpper()}|{Source}|{message}";

            if (exception != null)
            {
                // A 100-dash rule closes the exception text, so multi-line stack traces stand
                // apart from the next entry.
                text += $"\r\n{exception}\r\n{new string('-', 100)}";
            }

            // The file is opened and closed on every call, so each entry reaches disk at once and
            // the file is not held between calls. While another thread or process of the same user
            // writes to it, the open fails with a sharing violation (0x80070020) and is tried again
            // a little later, for up to 5 seconds.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (var sw = new StreamWriter(file, append: true, encoding: Encoding.UTF8))
                    {
                        sw.WriteLine(text);
                        sw.Flush();
                        sw.Close();
                    }
                    return;
                }
                catch (IOException ex) when (ex.HResult == unchecked((int)0x80070020) && attempt < 250)
                {
                    Thread.Sleep(20);
                }
            }
        }

        // --- chemins ---
        public string GetLogFile()
        {
            var userName = Environment.UserName;
            // The date starts a new file each day and the user name keeps users apart, e.g.
            // <date>-MyApplication-<user>.log.
            var logFileName = $"{DateTime.Today:yyyy-MM-dd}-{AppName}-{userName}.log";
            return Path.Combine(GetLogDir(), logFileName);
        }

        public string GetLogDir()
        {
            var baseDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); // ~ %PROGRAMDATA%
            var brandDir = Path.Combine(baseDir, BrandName);

            // Crée le dossier de marque avec ACL pour System, Administrators et Users
            if (!Directory.Exists(brandDir))
            {
                var sids = new[]
                {
                    new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                    new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null), // Local Administrators
                    new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null)           // Users local
                };

                // Rules are set only when the brand folder is first created; the inheritance flags
                // pass them down to the application folder and the log files, while an existing
                // folder keeps its own rules.
                var ds = new DirectorySecurity();
                foreach (var sid in sids)
                {
                    ds.AddAccessRule(
                        new FileSystemAccessRule(
                            sid,
                            FileSystemRights.FullControl,
                            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                            PropagationFlags.None,
                            AccessControlType.Allow));
                }

                Directory.CreateDirectory(brandDir, ds);
            }

            var logDir = Path.Combine(brandDir, AppName);
            // This check runs on every call, so a deleted folder is recreated on the next write.
            if (!Directory.Exists(logDir))
                Directory.CreateDirectory(logDir);

            return logDir;
        }
    }
}
