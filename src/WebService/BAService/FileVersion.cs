using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// One stored version of a file.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class FileVersion : FileInformation
    {
        public int versionNumber;
        public long SizeOnServer;
    }
}
