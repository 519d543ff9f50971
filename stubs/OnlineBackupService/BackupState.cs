// Part of the stand-in for the local backup service: the time and size of each file when its last
// version was stored, kept in BackupState.xml; a file that differs from them has changed.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace OnlineBackupService
{
    internal class BackupState
    {
        private readonly string path;
        private readonly XDocument files;

        public BackupState(string path)
        {
            this.path = path;
            files = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("files"));
        }

        public bool IsChanged(string serverPath, FileInfo file)
        {
            XElement stored = Find(serverPath);
            return stored == null || (long)stored.Attribute("size") != file.Length
                || (DateTime)stored.Attribute("changed") != file.LastWriteTimeUtc;
        }

        public void Stored(string serverPath, FileInfo file)
        {
            XElement stored = Find(serverPath);
            if (stored == null)
            {
                stored = new XElement("file", new XAttribute("path", serverPath));
                files.Root.Add(stored);
            }
            stored.SetAttributeValue("size", file.Length);
            stored.SetAttributeValue("changed", file.LastWriteTimeUtc);
        }

        public void Save()
        {
            files.Save(path);
        }

        private XElement Find(string serverPath)
        {
            return files.Root.Elements("file").FirstOrDefault(f => string.Equals((string)f.Attribute("path"), serverPath, StringComparison.OrdinalIgnoreCase));
        }
    }
}
