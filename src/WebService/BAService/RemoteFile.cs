using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// A file stored on the server with its versions, oldest first.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class RemoteFile
    {
        /// <summary>Computer name and path, e.g. "PC\C_ROOT\Docs\a.txt".</summary>
        public string fullName;
        /// <summary>Days the versions are kept; 0 keeps them permanently.</summary>
        public int retentionValue;
        /// <summary>The newest version is announced but its data is not uploaded yet.</summary>
        public bool lastVersionPending;
        public FileVersion[] versions;
    }
}
