using System.Collections.Generic;
using DalnoVan.Backuper;
using DalnoVan.Interfaces;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class BackupServiceTests
    {
        private class Recorder : IObserver
        {
            public readonly List<string> Modes = new List<string>();

            public void Update(ISubject subject, string mode, object data)
            {
                Modes.Add(mode);
            }
        }

        [Fact]
        public void ProcessingRunsFromStartedToFinishedAndEveryMessageIsPassedOn()
        {
            Recorder recorder = new Recorder();
            BackupService.Instance.Subject.Attach(recorder);
            try
            {
                BackupService.Instance.Update(null, "restore-started", null);
                bool duringRestore = BackupService.Instance.IsProcessing;
                BackupService.Instance.Update(null, "progress", 5);
                bool duringProgress = BackupService.Instance.IsProcessing;
                BackupService.Instance.Update(null, "restore-finished", null);

                Assert.True(duringRestore);
                Assert.True(duringProgress);
                Assert.False(BackupService.Instance.IsProcessing);
                Assert.Equal(new[] { "restore-started", "progress", "restore-finished" }, recorder.Modes);
            }
            finally
            {
                BackupService.Instance.Subject.Detach(recorder);
            }
        }
    }
}
