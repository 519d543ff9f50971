using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// Which versions a retention delete removes.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class DeleteCriteria
    {
        /// <summary>Versions changed before this date are deleted; DateTime.MaxValue deletes all.</summary>
        public DateTime DeleteAllBefore;
        /// <summary>Keeps the newest version of each file whatever its date.</summary>
        public bool KeepLatestVersion;
    }
}
