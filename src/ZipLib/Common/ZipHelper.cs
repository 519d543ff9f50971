using System.IO.Compression;

namespace DalnoVan.ZipLib.Common
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts a zipped local backup (user\computer\... folders) into destination.
        /// </summary>
        public static void UnzipLocalBakupStructure(string zipFileName, string destination, string tempDirectory)
        {
            ZipFile.ExtractToDirectory(zipFileName, destination);
        }
    }
}
