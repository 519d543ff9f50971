using System.Text.RegularExpressions;

namespace DalnoVan.Utils.IO
{
    /// <summary>
    /// Wildcard matching of names and paths.
    /// </summary>
    public static class Filtering
    {
        /// <summary>
        /// True when the whole text matches the pattern, where "*" stands for any characters and
        /// "?" for one; case is ignored.
        /// </summary>
        public static bool MatchPattern(string pattern, string text)
        {
            string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
