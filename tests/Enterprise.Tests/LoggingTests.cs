/*
 * Exercises the file logger and its COM-facing wrapper against real files. Each test builds a
 * logger under a brand name unique to that test instance, writes entries, then reads the log file
 * back to check level filtering, line layout, concurrent writes, file naming and age-based
 * cleanup. Dispose removes the brand's folder under the common application data folder, so no test
 * leaves log files behind. A last test checks the null guards of ExceptionEx.
 */
using System;
using System.IO;
using System.Linq;
using TorlaLor.Com;
using TorlaLor.Logging;
using TorlaLor.Sys;
using Xunit;

namespace Enterprise.Tests
{
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh Guid and its own
        /// log folder, and never reads lines written by another test.
        /// </summary>
        private readonly string _brand = "EnterpriseTests-" + Guid.NewGuid().ToString("N");

        private FileLogger<LoggingTests> NewLogger(LogLevel level)
            => new FileLogger<LoggingTests> { BrandName = _brand, AppName = "Tests", LogLevel = level };

        public void Dispose()
        {
            // The delete is recursive, so it also removes the extra files the cleanup test writes
            // into the log folder.
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _brand);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void EntriesAtOrAboveTheLevelAreWrittenAsTimestampLevelSourceMessage()
        {
            // With a Warning threshold, Information is dropped while Warning and Error pass.
            var logger = NewLogger(LogLevel.Warning);
            logger.LogInformation("below");
            logger.LogWarning("stock low");
            logger.LogError("failed", "boom");

            var lines = File.ReadAllLines(logger.GetLogFile());
            Assert.DoesNotContain(lines, l => l.Contains("below"));
            // The first line may begin with a UTF-8 byte order mark, hence the TrimStart. The
            // timestamp carries four fractional-second digits, and the fields are separated by
            // pipes.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{4}\|WARNING\|LoggingTests\|stock low$", lines[0].TrimStart('\uFEFF'));
            Assert.EndsWith("|ERROR|LoggingTests|failed", lines[1]);
            // An error with exception text takes three lines: the entry, the exception as
            // "System.Exception: <text>", and a separator of 100 dashes.
            Assert.Equal("System.Exception: boom", lines[2]);
            Assert.Equal(new string('-', 100), lines[3]);
            // The file name is built from today's date, the AppName and the current user name,
            // joined by dashes.
            Assert.Equal($"{DateTime.Today:yyyy-MM-dd}-Tests-{Environment.UserName}.log", Path.GetFileName(logger.GetLogFile()));
        }

        [Fact]
        public void ThreadsLoggingAtTheSameMomentLoseNoEntry()
        {
            var logger = NewLogger(LogLevel.Trace);
            // Two hundred parallel writes. If any write were lost or overwritten, fewer than 200
            // lines would come back.
            System.Threading.Tasks.Parallel.For(0, 200, i => logger.LogInformation("entry " + i));
            Assert.Equal(200, File.ReadAllLines(logger.GetLogFile()).Length);
        }

        [Fact]
        public void NoneWritesNothingAndAnEmptyExceptionTextWritesNoBlock()
        {
            var logger = NewLogger(LogLevel.None);
            // At None even an error writes nothing, and the log file is never created.
            logger.LogError("hidden", "boom");
            Assert.False(File.Exists(logger.GetLogFile()));

            logger.LogLevel = LogLevel.Trace;
            // Empty exception text writes only the entry line, with no exception line and no
            // separator.
            logger.LogError("no block", "");
            Assert.Single(File.ReadAllLines(logger.GetLogFile()));
        }

        [Fact]
        public void TryCleanupDeletesFilesWrittenBeforeTheCutoffOnly()
        {
            var logger = NewLogger(LogLevel.Information);
            logger.KeepLogDays = 10;
            var dir = logger.GetLogDir();
            var old = Path.Combine(dir, "old.log");
            var recent = Path.Combine(dir, "recent.log");
            File.WriteAllText(old, "x");
            File.WriteAllText(recent, "x");
            // The cutoff is today at midnight minus KeepLogDays. The old file is one second before
            // it and gets deleted. The recent file sits exactly on it and is kept, so only files
            // strictly older than the cutoff go.
            File.SetLastWriteTime(old, DateTime.Today.AddDays(-10).AddSeconds(-1));
            File.SetLastWriteTime(recent, DateTime.Today.AddDays(-10));

            Assert.True(logger.TryCleanup());
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }

        [Fact]
        public void ComLoggerFiltersByLevelNameAndTagsEachCallWithItsSource()
        {
            // On the COM interface the level is a string parsed by name, and the source is passed
            // with each call rather than taken from a type parameter.
            IDpiFileLogger logger = new DpiFileLogger { BrandName = _brand, AppName = "Com", LogLevel = "Warning" };
            logger.LogDebug("Orders", "hidden");
            logger.LogWarning("Orders", "stock low");
            // A null exception text, like an empty one, adds no exception block, so the file holds
            // exactly two lines.
            logger.LogError("Invoices", "failed", null);

            var lines = File.ReadAllLines(logger.GetLogFile());
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("|WARNING|Orders|stock low", lines[0]);
            Assert.EndsWith("|ERROR|Invoices|failed", lines[1]);
            Assert.Equal("Warning", logger.LogLevel);
        }

        [Fact]
        public void ComLoggerRejectsAMiscasedLevelName()
        {
            IDpiFileLogger logger = new DpiFileLogger();
            // Level names are matched case-sensitively: "Warning" is accepted, "warning" throws.
            Assert.Throws<ArgumentException>(() => logger.LogLevel = "warning");
        }

        [Fact]
        public void GuardsThrowTheirExceptionForNullOnly()
        {
            // ThrowIfReferenceIsNull throws NullReferenceException, and ThrowIfArgumentIsNull
            // throws ArgumentNullException with ParamName "e". Non-null values pass without
            // throwing.
            Assert.Throws<NullReferenceException>(() => ExceptionEx.ThrowIfReferenceIsNull(null));
            Assert.Equal("e", Assert.Throws<ArgumentNullException>(() => ExceptionEx.ThrowIfArgumentIsNull(null)).ParamName);
            ExceptionEx.ThrowIfReferenceIsNull(new object());
            ExceptionEx.ThrowIfArgumentIsNull("x");
        }
    }
}
