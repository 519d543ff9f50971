using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DalnoVan.Common;
using DalnoVan.Utils.Helpers.IO;

namespace DalnoVan.Backuper
{
    public static class BackupHelper
    {
        /// <summary>The file in each folder of a local backup that lists the versions of the folder's files.</summary>
        public const string MetadataFileName = "metadata.xml";

        /// <summary>
        /// The versions of the files of a folder of a local backup (localBackupRoot\userName\computer\...),
        /// by file name, oldest first, from the folder's metadata file, which names each version's file;
        /// none when it has none. Each version gets the full name of its file from the folder's place
        /// below the user's folder, "computer\C_ROOT\Docs\a.txt", as the server names it.
        /// </summary>
        public static Dictionary<string, List<LocalFileVersion>> ReadMetadata(string directoryPath, string localBackupRoot, string userName)
        {
            Dictionary<string, List<LocalFileVersion>> result = new Dictionary<string, List<LocalFileVersion>>();
            string metadata = Path.Combine(directoryPath, MetadataFileName);
            if (!File.Exists(metadata))
            {
                return result;
            }
            LocalFileVersion[] versions;
            using (XmlReader reader = XmlReader.Create(metadata, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                versions = (LocalFileVersion[])new XmlSerializer(typeof(LocalFileVersion[])).Deserialize(reader);
            }
            string userFolder = Path.GetFullPath(Path.Combine(DirectoryHelper.Normalize(localBackupRoot), userName));
            string place = Path.GetFullPath(DirectoryHelper.Normalize(directoryPath)).Substring(userFolder.Length)
                .Trim(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
            foreach (LocalFileVersion version in versions.OrderBy(v => v.versionNumber))
            {
                string name = version.fullName.Substring(version.fullName.LastIndexOf('\\') + 1);
                version.fullName = place + @"\" + name;
                List<LocalFileVersion> list;
                if (!result.TryGetValue(name, out list))
                {
                    result[name] = list = new List<LocalFileVersion>();
                }
                list.Add(version);
            }
            return result;
        }

        /// <summary>
        /// Drops every plugin backend, so the plugins are set up again by the next InitPlugins. The
        /// MAPI backend holds only settings and stays: the options' restart still sets its temp
        /// folder after the exit has disposed the plugins.
        /// </summary>
        public static void DisposePlugins()
        {
            PluginConstants.ExchServBackend = null;
            PluginConstants.ExchServConf = null;
            PluginConstants.ExchangeVssBackend = null;
            if (PluginConstants.SqlServerPluginList != null)
            {
                PluginConstants.SqlServerPluginList.Clear();
            }
            PluginConstants.SystemStateBackend = null;
            PluginConstants.SystemStateConf = null;
        }
    }
}
