using System;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// The backup account's credentials and encryption key.
    /// </summary>
    [Serializable]
    public class Account
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string SecretKey { get; set; }
    }
}
