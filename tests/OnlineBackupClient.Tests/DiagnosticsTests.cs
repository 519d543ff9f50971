using System;
using System.IO;
using DalnoVan.Diagnostics.Interfaces;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class DiagnosticsTests
    {
        [Fact]
        public void ServiceWritesEntriesUpToItsThresholdAndDropsMoreDetailedOnes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var service = new DiagnosticsService(DiagnosticLevel.Medium, folder);
            service.Log(DiagnosticLevel.Error, "kept-error");
            service.ReportDiaganostigInformation(DiagnosticLevel.Medium, new object[] { "arg" }, "kept-medium");
            service.ReportDiaganostigInformation(DiagnosticLevel.Verbose, new object[0], "dropped-verbose");
            service.Exit();

            string log = File.ReadAllText(Path.Combine(folder, "ClientDiagnostics.log"));
            Assert.Contains("[Error] kept-error", log);
            Assert.Contains("[Medium] kept-medium (arg)", log);
            Assert.DoesNotContain("dropped-verbose", log);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ServiceFallsBackToTempFolderWhenLogFolderCannotBeCreated()
        {
            string file = Path.GetTempFileName();
            string marker = Guid.NewGuid().ToString("N");
            var service = new DiagnosticsService(DiagnosticLevel.Error, Path.Combine(file, "logs"));
            service.Log(DiagnosticLevel.Error, marker);
            service.Exit();
            File.Delete(file);

            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "OnlineBackupClient", "ClientDiagnostics.log"));
            Assert.Contains(marker, log);
        }
    }
}
