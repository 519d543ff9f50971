using System;
using System.IO;
using DalnoVan.Common.Entities.Settings;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class ServiceSettingsTests
    {
        [Fact]
        public void ServiceSettingsMissingFileGivesMarkedDefaultsAndSavedFileLoadsBack()
        {
            string folder = NewFolder();
            var engine = (ServiceSettingsEngine)Activator.CreateInstance(typeof(ServiceSettingsEngine), true);
            engine.SettingsLocation = () => () => folder;

            Assert.True(engine.Settings.UseDefaultSettings);

            engine.Settings.webref = "http://127.0.0.1:1/x";
            engine.Save();
            engine.Load();

            Assert.False(engine.Settings.UseDefaultSettings);
            Assert.Equal("http://127.0.0.1:1/x", engine.Settings.webref);
            Directory.Delete(folder, true);
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
