using System;
using System.IO;
using System.IO.Compression;

namespace DalnoVan.ZipLib.Common
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts a zipped local backup (user\computer\... folders) into destination: the zip is
        /// unpacked in a work folder under tempDirectory, whose files are then moved into place.
        /// </summary>
        public static void UnzipLocalBakupStructure(string zipFileName, string destination, string tempDirectory)
        {
            string work = Path.Combine(tempDirectory, Guid.NewGuid().ToString("N"));
            ZipFile.ExtractToDirectory(zipFileName, work);
            foreach (string file in Directory.GetFiles(work, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(destination, file.Substring(work.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Move(file, target);
            }
            Directory.Delete(work, true);
        }
    }
}
