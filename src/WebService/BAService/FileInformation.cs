using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    [XmlInclude(typeof(FileVersion))]
    public class FileInformation
    {
        /// <summary>Computer name and path of the file on the server, e.g. "PC\C_ROOT\Docs\a.txt".</summary>
        public string fullName;
        public DateTime dateCreated;
        public DateTime dateChanged;
    }
}
