using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public enum UserProfileTypes
    {
        HomeUser,
        BusinessUser,
        BusinessClient,
        AdvancedClient,
        SBS,
        REGULAR,
        ADVANCED,
        Always
    }
}
