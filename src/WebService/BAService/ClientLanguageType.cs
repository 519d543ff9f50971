using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public enum ClientLanguageType
    {
        EN,
        NL,
        DT,
        FR,
        ES,
        IT,
        NE
    }
}
