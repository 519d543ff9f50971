using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class SerializableKeyValuePairOfStringInt64
    {
        public string Key;
        public long Value;
    }
}
