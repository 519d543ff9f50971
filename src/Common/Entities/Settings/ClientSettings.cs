using System;
using System.Globalization;
using System.Xml.Serialization;
using DalnoVan.Utils;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// The client's own settings, kept in ClientSettings.xml.
    /// </summary>
    [Serializable]
    public class ClientSettings
    {
        public ClientSettings()
        {
            Language = "EN";
            ShowAcountTooSmallWarning = true;
            EnableOfflineBackupDependingOnLanguage = true;
        }

        /// <summary>
        /// Language code, such as "EN" or "PL".
        /// </summary>
        public string Language { get; set; }

        [XmlIgnore]
        public CultureInfo CultureInfo
        {
            get { return new CultureInfo(Languages.GetCultureInfo(Language)); }
        }

        /// <summary>
        /// Set when the user picked another language and the change is not applied yet.
        /// </summary>
        [XmlIgnore]
        public bool LanguageChanged { get; set; }

        public bool LaunchOnStartup { get; set; }

        public bool MinimizeToTray { get; set; }

        public bool MinimizeToTrayOnStart { get; set; }

        public bool ShowHiddenFiles { get; set; }

        public bool ShowAcountTooSmallWarning { get; set; }

        /// <summary>
        /// Whether the task view offers local (offline) backup; set per language by the installer.
        /// </summary>
        public bool EnableOfflineBackupDependingOnLanguage { get; set; }
    }
}
