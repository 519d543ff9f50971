using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Utils.System;

namespace DalnoVan.Common
{
    /// <summary>
    /// The pre- and post-restore scripts chosen before, kept in ShellScripts.xml of the client's
    /// application data folder.
    /// </summary>
    [Serializable]
    public class ShellScripts
    {
        [XmlArrayItem(typeof(string))]
        public ArrayList PreScripts = new ArrayList();
        [XmlArrayItem(typeof(string))]
        public ArrayList PostScripts = new ArrayList();

        internal static string FilePath
        {
            get { return Path.Combine(Win32.GetClientApplicationData(), "ShellScripts.xml"); }
        }

        /// <summary>The saved history, or an empty one when none was saved.</summary>
        public static ShellScripts Load()
        {
            if (!File.Exists(FilePath))
            {
                return new ShellScripts();
            }
            using (FileStream stream = File.OpenRead(FilePath))
            {
                return (ShellScripts)new XmlSerializer(typeof(ShellScripts)).Deserialize(stream);
            }
        }

        public static void Save(ShellScripts scripts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(ShellScripts)).Serialize(stream, scripts);
            }
        }
    }
}
