using System.IO.Compression;

namespace DalnoVan.ZipLib.Common
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts a zipped local backup (user\computer\... folders) straight into destination,
        /// which needs no temp folder beside it.
        /// </summary>
        public static void UnzipLocalBakupStructure(string zipFileName, string destination)
        {
            ZipFile.ExtractToDirectory(zipFileName, destination);
        }
    }
}
