using System;
using System.Security.Cryptography;
using System.Text;
using System.Web.Services.Protocols;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Utils.System
{
    /// <summary>
    /// Stores and checks the account's encryption key on the server. Only a hash of the key leaves
    /// the computer, so the server can check a key without being able to decrypt the backups.
    /// </summary>
    public static class SecretKeyService
    {
        public static void StoreSecretKey(string secretKey, BAWebService2 webService)
        {
            webService.StoreEncryptionKey(HashKey(secretKey));
        }

        /// <summary>
        /// Stores the reminder; false when the server refuses it.
        /// </summary>
        public static bool StoreSecretKeyReminder(string reminder, BAWebService2 webService)
        {
            try
            {
                webService.StoreEncryptionKeyReminder(reminder);
                return true;
            }
            catch (SoapException)
            {
                return false;
            }
        }

        public static DigiNotarKeyVerification VerifySecretKey(string secretKey, BAWebService2 webService)
        {
            return webService.VerifyEncryptionKey(HashKey(secretKey));
        }

        internal static string HashKey(string secretKey)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(secretKey)));
            }
        }
    }
}
