using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// State of a folder size calculation and, once finished, the size of each folder (key "folder\").
    /// The folder the calculation was started for comes last.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class FolderSizeCalculationResult
    {
        public FolderSizeCalculationJobState State;
        public SerializableKeyValuePairOfStringInt64[] Result;
    }
}
