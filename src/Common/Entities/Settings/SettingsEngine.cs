using System.IO;
using System.Xml.Serialization;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Utils.System;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// Keeps one settings object and its XML file. The file lies in the folder that SettingsLocation
    /// gives (the client application data by default); with no location, Load gives the defaults.
    /// </summary>
    public abstract class SettingsEngine<TEngine, TSettings>
        where TEngine : SettingsEngine<TEngine, TSettings>
        where TSettings : class, new()
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(TSettings));
        private readonly string fileName;
        private TSettings settings;

        protected SettingsEngine(string fileName)
        {
            this.fileName = fileName;
            SettingsLocation = () => Win32.GetClientApplicationData;
        }

        public static TEngine Instance
        {
            get { return Singleton<TEngine>.Instance; }
        }

        public SettingLocationProviderHandler SettingsLocation { get; set; }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// The settings, loaded on first use.
        /// </summary>
        public TSettings Settings
        {
            get
            {
                if (!IsLoaded)
                {
                    Load();
                }
                return settings;
            }
        }

        /// <summary>
        /// The settings file, or null when there is no location.
        /// </summary>
        private string FilePath
        {
            get { return SettingsLocation == null ? null : Path.Combine(SettingsLocation()(), fileName); }
        }

        public void CreateDefaultInstance()
        {
            settings = CreateDefaultSettings();
        }

        protected virtual TSettings CreateDefaultSettings()
        {
            return new TSettings();
        }

        /// <summary>
        /// Reads the file; a missing file or location gives the defaults.
        /// </summary>
        public void Load()
        {
            string path = FilePath;
            if (path != null && File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    settings = (TSettings)serializer.Deserialize(stream);
                }
            }
            else
            {
                CreateDefaultInstance();
            }
            IsLoaded = true;
        }

        public void Save()
        {
            using (FileStream stream = File.Create(FilePath))
            {
                serializer.Serialize(stream, Settings);
            }
        }

        /// <summary>
        /// Replaces the settings and writes them to the file.
        /// </summary>
        public void Save(TSettings newSettings)
        {
            settings = newSettings;
            IsLoaded = true;
            Save();
        }
    }
}
