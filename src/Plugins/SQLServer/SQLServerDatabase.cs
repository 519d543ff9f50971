using System.Collections.Generic;

namespace DalnoVan.Plugins.SQLServer
{
    /// <summary>
    /// A database on an instance. Each backed-up database file is stored with a serialized
    /// description of the database beside it, named by GetDatabaseSerializedFileName.
    /// </summary>
    public class SQLServerDatabase
    {
        private const string SerializedFileSuffix = ".dbinfo.xml";

        public SQLServerDatabase(string name, string fileName)
        {
            Name = name;
            FileName = fileName;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Path of the database's primary data file.
        /// </summary>
        public string FileName { get; private set; }

        public static string GetDatabaseSerializedFileName(string databaseFileName)
        {
            return databaseFileName + SerializedFileSuffix;
        }

        /// <summary>
        /// Drops the serialized description files from a file name -> versions map, leaving the
        /// databases themselves.
        /// </summary>
        public static void RemoveSqlSerializedFilesFromLocalView<T>(Dictionary<string, T> versions)
        {
            List<string> serialized = new List<string>();
            foreach (string fileName in versions.Keys)
            {
                if (fileName.EndsWith(SerializedFileSuffix, System.StringComparison.OrdinalIgnoreCase))
                {
                    serialized.Add(fileName);
                }
            }
            serialized.ForEach(fileName => versions.Remove(fileName));
        }
    }
}
