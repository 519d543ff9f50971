using System;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// Outcome of checking an encryption key against the one stored for the account.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BAWebService2.ServiceNamespace)]
    public enum DigiNotarKeyVerification
    {
        Correct,
        NotCorrect,
        /// <summary>The account has no key stored yet.</summary>
        NotStored
    }
}
