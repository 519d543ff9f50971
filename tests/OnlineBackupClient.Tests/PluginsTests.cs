using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities.Settings;
using DalnoVan.Facade.Options;
using DalnoVan.Plugins.ExchangeServer;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.Plugins.SystemState;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class PluginsTests
    {
        [Fact]
        public void BackendsFindNoExchangeServerAndNoSystemStateOnThisMachine()
        {
            Assert.Equal(ExchangeVersion.None, ExchangeServerBackend.InstalledExchangeVersion);

            string temp = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"), "BAPlugins");
            SystemStateBackend systemState = new SystemStateBackend();
            systemState.Initialize(new SystemStateConfig { TempDir = temp });
            Assert.True(Directory.Exists(temp));
            Assert.Empty(systemState.GetBackupItems());
            Directory.Delete(Path.GetDirectoryName(temp), true);
        }

        [Fact]
        public void UnreachableSqlServerFailsItsCheckAndTheMessageReportsTheFailure()
        {
            SQLServerBackend backend = new SQLServerBackend();
            SQLServerConfig config = new SQLServerConfig { ServerName = @"HOST\NONE", HostName = "127.0.0.1,1", UserName = "sa", UserPass = "x" };

            Assert.False(backend.Initialize(config));
            Assert.False(backend.SqlActive);
            Assert.False(backend.TestConnection("127.0.0.1,1", "sa", "x", false));

            SqlVerifiedConnectionMessage message = new SqlVerifiedConnectionMessage();
            message.MessageType = SqlVerifiedConnectionMessageTypeEnum.Unsuccessful;
            Assert.Equal(ResourceStrings.GetString("CONNECTION_FAILED"), message.Controls[0].Text);
            message.MessageType = SqlVerifiedConnectionMessageTypeEnum.Successful;
            Assert.Equal(ResourceStrings.GetString("CONNECTION_SUCCESSFUL"), message.Controls[0].Text);
        }

        [Fact]
        public void RestoredCopyNamesGiveBackTheOriginalAndSerializedFilesAreLeftOut()
        {
            Assert.Equal("Sales.2010", SQLServerBackend.GetOriginalDataBaseName("Sales.2010_restored3"));
            Assert.Equal("Sales", SQLServerBackend.GetOriginalDataBaseName("Sales_restored"));
            Assert.Equal("Sales", SQLServerBackend.GetOriginalDataBaseName("Sales"));

            Dictionary<string, int> files = new Dictionary<string, int>
            {
                { "Sales.bak", 1 },
                { SQLServerDatabase.GetDatabaseSerializedFileName("Sales.bak"), 1 }
            };
            SQLServerDatabase.RemoveSqlSerializedFilesFromLocalView(files);
            Assert.Equal(new[] { "Sales.bak" }, files.Keys);
        }

        /// <summary>
        /// The instance type is not stored, so the options page's registry scan decides anew which
        /// stored instances still exist; the default instance is reached by the machine name.
        /// </summary>
        [Fact]
        public void StoredSqlInstancesComeBackUnsetAndTheDefaultInstanceUsesTheMachineName()
        {
            ServiceSettings settings = new ServiceSettings();
            settings.SqlServers = new[] { new SqlServerSettings(@"HOST\MSSQLSERVER") { IsChecked = true, SqlUser = "sa" } };
            XmlSerializer serializer = new XmlSerializer(typeof(ServiceSettings));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, settings);

            SqlServerSettings stored = ((ServiceSettings)serializer.Deserialize(new StringReader(writer.ToString()))).SqlServers[0];
            Assert.Equal(SqlServerType.NotSet, stored.Type);
            Assert.True(stored.IsChecked);
            Assert.Equal("sa", stored.SqlUser);
            Assert.Equal(@"HOST\MSSQLSERVER", stored.ServerName);
            Assert.Equal("HOST", stored.Hostname);
            Assert.Equal(@"HOST\SQLEXPRESS", new SqlServerSettings(@"HOST\SQLEXPRESS").Hostname);
        }
    }
}
