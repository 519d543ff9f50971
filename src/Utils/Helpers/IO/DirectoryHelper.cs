using System.IO;

namespace DalnoVan.Utils.Helpers.IO
{
    /// <summary>
    /// Folder paths written with either separator.
    /// </summary>
    public static class DirectoryHelper
    {
        /// <summary>The path with this system's separators and no trailing separator (a root keeps it).</summary>
        public static string Normalize(string path)
        {
            string result = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            string trimmed = result.TrimEnd(Path.DirectorySeparatorChar);
            return trimmed.Length == 0 || trimmed.EndsWith(Path.VolumeSeparatorChar.ToString()) ? result : trimmed;
        }

        public static bool Exists(string path)
        {
            return Directory.Exists(Normalize(path));
        }
    }
}
