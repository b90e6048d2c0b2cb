/*
 * Runs a Python mail or FTP server as a child process for a single test. The factory methods pick
 * a free loopback port and a temp folder. The constructor launches python3 and polls until the
 * port accepts a TCP connection. Dispose kills the process and deletes the folder, and Mails
 * returns the text of every message the mail server has stored so far.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Enterprise.Tests
{
    /// <summary>Debian's Python servers, started on a free port of 127.0.0.1 for one test.</summary>
    public sealed class PythonServer : IDisposable
    {
        private readonly Process _process;

        public int Port { get; }

        public string Dir { get; }

        private PythonServer(string arguments, string dir, int port)
        {
            Port = port;
            Dir = dir;
            _process = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { UseShellExecute = false });
            // Makes up to 100 attempts 100 ms apart, about ten seconds in all, before giving up
            // with TimeoutException.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // A successful connect shows the server is listening; the probe connection is
                    // closed right away.
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            throw new TimeoutException("server did not start: " + arguments);
        }

        /// <summary>aiosmtpd; each mail lands as a file in Dir/new.</summary>
        public static PythonServer Smtp()
        {
            int port = FreePort();
            // Only a path; the folder is not created here.
            string dir = Path.Combine(Path.GetTempPath(), "mbox-" + Guid.NewGuid().ToString("N"));
            return new PythonServer($"-m aiosmtpd -n -l 127.0.0.1:{port} -c aiosmtpd.handlers.Mailbox {dir}", dir, port);
        }

        /// <summary>pyftpdlib with one writable user; files land in Dir.</summary>
        public static PythonServer Ftp(string user, string password)
        {
            int port = FreePort();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"))).FullName;
            return new PythonServer($"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d {dir} -u {user} -P {password}", dir, port);
        }

        /// <summary>The text of the mails received so far.</summary>
        public string[] Mails()
        {
            var newDir = Path.Combine(Dir, "new");
            // Before the first mail arrives the "new" folder may not exist, so an empty array is
            // returned instead of letting GetFiles throw.
            if (!Directory.Exists(newDir))
                return new string[0];
            return Array.ConvertAll(Directory.GetFiles(newDir), File.ReadAllText);
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system pick a free port. The listener is stopped again so
            // the Python server can bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited; that is
            // ignored so the folder still gets deleted.
            try { _process.Kill(); } catch (InvalidOperationException) { }
            _process.WaitForExit(5000);
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
        }
    }
}
