using System.IO;

namespace DalnoVan.Utils.IO
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileSystemHelper
    {
        /// <summary>
        /// Deletes the file if it exists, clearing a read-only flag first.
        /// </summary>
        public static void CheckAndDeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }
    }
}
