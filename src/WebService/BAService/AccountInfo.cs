using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// The account as the web service describes it.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public class AccountInfo
    {
        /// <summary>0 for a group account, which cannot sign in from the client.</summary>
        public int accountType;
        public UserProfileTypes userProfile;
        public bool hasEncryptionKey;
        /// <summary>False while the server has the account disabled.</summary>
        public bool active;
        /// <summary>The server's status code of the account.</summary>
        public int status;
        /// <summary>The account's storage in MB; -1 when unlimited.</summary>
        public double maxSize;
    }
}
