/*
 * Holds one account's login details: user name, password and secret key, set together by the
 * constructor, plus a secret-key reminder that starts empty. Each property only reads or writes
 * its backing field.
 */
using System;


namespace DalnoVan.Domain
{
    public class AccountSettings
    {
        private string userName;
        private string password;
        private string secretKey;
        private string secretKeyReminder;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string SecretKey
        {
            get { return secretKey; }
            set { secretKey = value; }
        }

        public string SecretKeyReminder
        {
            get { return secretKeyReminder; }
            set { secretKeyReminder = value; }
        }

        public AccountSettings(string userName, string password, string secretKey)
        {
            this.userName = userName;
            this.password = password;
            this.secretKey = secretKey;
            // The reminder is not a constructor argument, so it is set to an empty string rather
            // than left null.
            this.SecretKeyReminder = String.Empty;
        }
    }
}
