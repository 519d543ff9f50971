using System.Collections.Generic;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Utils
{
    /// <summary>
    /// Maps the client's language codes to culture names.
    /// </summary>
    public static class Languages
    {
        private static readonly Dictionary<string, string> cultures = new Dictionary<string, string>
        {
            { "EN", "en-US" }, { "UK", "en-GB" }, { "NL", "nl-NL" }, { "FR", "fr-FR" }, { "ES", "es-ES" },
            { "DE", "de-DE" }, { "IT", "it-IT" }, { "PL", "pl-PL" }, { "DK", "da-DK" }, { "HU", "hu-HU" },
            { "PT", "pt-PT" }, { "RO", "ro-RO" }, { "RU", "ru-RU" }, { "TR", "tr-TR" }, { "JA", "ja-JP" },
            { "PTBR", "pt-BR" }, { "VI", "vi-VN" }
        };

        /// <summary>
        /// The culture name of a language code; an unknown or missing code gives English.
        /// </summary>
        public static string GetCultureInfo(string language)
        {
            string culture;
            return language != null && cultures.TryGetValue(language, out culture) ? culture : "en-US";
        }

        /// <summary>
        /// The web service's language of a language code, as the registration sends it: "DE" is DT,
        /// "UK" is NE, a code the service lacks is EN.
        /// </summary>
        public static ClientLanguageType GetClientLanguageType(string language)
        {
            switch (language)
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
