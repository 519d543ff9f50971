using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace DalnoVan.Plugins.ExchangeServer
{
    /// <summary>
    /// Mailstore-level backup of a local Exchange 2000/2003 or 2007 server: the store databases
    /// (*.edb) under the server's install folder. Exchange 2010's are listed the same way for
    /// ExchangeVssBackend.
    /// </summary>
    public class ExchangeServerBackend
    {
        private const string Exchange2010Key = @"SOFTWARE\Microsoft\ExchangeServer\v14\Setup";
        private const string Exchange2007Key = @"SOFTWARE\Microsoft\Exchange\v8.0\Setup";
        private const string Exchange2000Key = @"SOFTWARE\Microsoft\Exchange\Setup";

        private ExchangeServerConfig config;

        /// <summary>
        /// Read from the Setup keys that each Exchange version writes; the newest found wins.
        /// </summary>
        public static ExchangeVersion InstalledExchangeVersion
        {
            get
            {
                if (GetInstallPath(Exchange2010Key, "MsiInstallPath") != null)
                {
                    return ExchangeVersion.Exchange2010;
                }
                if (GetInstallPath(Exchange2007Key, "MsiInstallPath") != null)
                {
                    return ExchangeVersion.Exchange2007;
                }
                if (GetInstallPath(Exchange2000Key, "Services") != null)
                {
                    return ExchangeVersion.Exchange2000;
                }
                return ExchangeVersion.None;
            }
        }

        public void Initialize(ExchangeServerConfig exchangeServerConfig)
        {
            config = exchangeServerConfig;
            Directory.CreateDirectory(config.TempDir);
        }

        /// <summary>
        /// Paths of the store databases of the installed server, the newest found as in InstalledExchangeVersion.
        /// </summary>
        public List<string> GetBackupItems()
        {
            List<string> items = new List<string>();
            string installPath = GetInstallPath(Exchange2010Key, "MsiInstallPath") ?? GetInstallPath(Exchange2007Key, "MsiInstallPath") ?? GetInstallPath(Exchange2000Key, "Services");
            if (installPath != null && Directory.Exists(installPath))
            {
                items.AddRange(Directory.GetFiles(installPath, "*.edb", SearchOption.AllDirectories));
            }
            return items;
        }

        private static string GetInstallPath(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                return key == null ? null : key.GetValue(valueName) as string;
            }
        }
    }
}
