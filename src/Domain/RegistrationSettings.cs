/*
 * Gathers registration choices: backup service address, account settings, a backup-wizard flag and
 * a language code. The address is kept as a bare server URL, with the fixed service path added on
 * read, and the code is mapped to a ClientLanguageType on each read.
 */
using System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Domain
{
    public class RegistrationSettings
    {
        const string backupServiceLocation = "/DalnoVanServices/BAWebService.asmx";

        string backupServiceServerUrl;
        public string BackupServiceUrl 
        {
            get { return this.BackupServiceServerUrl + backupServiceLocation; }
            // Strips every occurrence of the service path, so a URL ending in it stores only the
            // part before; a null value throws on Replace.
            set { this.backupServiceServerUrl = value.Replace(backupServiceLocation, string.Empty); }
        }

        public string BackupServiceServerUrl
        {
            get { return this.backupServiceServerUrl; }
            set { this.backupServiceServerUrl = value; }
        }

        AccountSettings accountSettings;
        public AccountSettings AccountSettings
        {
            get { return accountSettings; }
            set { accountSettings = value; }
        }

        bool startBackupWizard;
        public bool StartBackupWizard
        {
            get { return startBackupWizard; }
            set { startBackupWizard = value; }
        }

        string language;
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        public ClientLanguageType LanguageType
        {
            get
            {
                // Matching is exact and case-sensitive; null, "de" or any unlisted code falls to
                // EN.
                switch (Language)
                {
                    case "NL": return ClientLanguageType.NL;
                    case "ES": return ClientLanguageType.ES;
                    case "FR": return ClientLanguageType.FR;
                    case "DE": return ClientLanguageType.DT;
                    case "IT": return ClientLanguageType.IT;
                    case "UK": return ClientLanguageType.NE;
                    default: return ClientLanguageType.EN;
                }
            }
        }
    }
}
