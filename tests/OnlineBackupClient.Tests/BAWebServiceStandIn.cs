using System;
using System.Diagnostics;
using System.IO;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// Runs the BAWebService stand-in exe on a free port with a temporary data folder holding the
    /// given accounts.xml; Dispose stops it and removes the folder.
    /// </summary>
    internal sealed class BAWebServiceStandIn : IDisposable
    {
        private readonly Process process;

        public BAWebServiceStandIn(string accountsXml)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "bawebservice-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "accounts.xml"), accountsXml);

            int port = MainWindow.FreePort();

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BAWebService.exe");
            string arguments = port + " \"" + DataFolder + "\"";
            // Under Mono the exe is started through the mono command, with its quoted path placed
            // before the port and folder.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            // This blocks on the first output line. Null means the process ended without writing,
            // and any text other than "Listening on " counts as a failed start.
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("Listening on "))
            {
                // The process is killed and the folder removed before throwing, because the caller
                // never gets an object to dispose.
                Dispose();
                throw new InvalidOperationException("BAWebService stand-in did not start: " + line);
            }
            ServerUrl = "http://127.0.0.1:" + port;
        }

        /// <summary>Server address without the service path, as RegistrationSettings.BackupServiceServerUrl holds it.</summary>
        public string ServerUrl { get; private set; }

        public string DataFolder { get; private set; }

        public void Dispose()
        {
            // Only a process still running is killed, and the exit is awaited before the folder is
            // deleted.
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            process.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }
}
