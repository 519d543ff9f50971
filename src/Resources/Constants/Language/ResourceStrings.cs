using System.Resources;

namespace DalnoVan.Resources.Constants.Language
{
    /// <summary>
    /// The user interface texts, read from the string table Strings.resx embedded in the exe.
    /// The current UI culture picks the language; English is the neutral fallback.
    /// </summary>
    public static class ResourceStrings
    {
        /// <summary>
        /// Date format of the dated default restore folder. It is part of a path, so it holds no
        /// separators or colons.
        /// </summary>
        public const string DateFormatString = "yyyy-MM-dd";

        private static readonly ResourceManager manager =
            new ResourceManager("DalnoVan.Resources.Constants.Language.Strings", typeof(ResourceStrings).Assembly);

        /// <summary>
        /// Returns the text of the key, or an empty string for a key the table lacks (callers such
        /// as the backup profiles fall back to their own text then).
        /// </summary>
        public static string GetString(string key)
        {
            return manager.GetString(key) ?? string.Empty;
        }
    }
}
