using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DalnoVan.Explorer
{
    /// <summary>
    /// The image lists of the remote view: small and large icons of server items, the view's own
    /// images appended to them, and one icon per file extension taken from the system.
    /// </summary>
    public class SystemImageListManager
    {
        private static readonly SystemImageListManager instance = new SystemImageListManager();
        public readonly ImageList serverImageList = new ImageList();
        public readonly ImageList serverLargeImgList = new ImageList();
        private readonly Dictionary<string, int> extensionIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private SystemImageListManager()
        {
            serverImageList.ColorDepth = ColorDepth.Depth32Bit;
            serverImageList.ImageSize = new Size(16, 16);
            serverLargeImgList.ColorDepth = ColorDepth.Depth32Bit;
            serverLargeImgList.ImageSize = new Size(32, 32);
        }

        public static SystemImageListManager Instance
        {
            get { return instance; }
        }

        /// <summary>Appends the images to both server lists.</summary>
        public void AddImageListToServerList(ImageList images)
        {
            AddImageListForRestore(images);
        }

        /// <summary>Appends the images to both server lists; returns their indexes there, in order.</summary>
        public int[] AddImageListForRestore(ImageList images)
        {
            int[] indexes = new int[images.Images.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = Add(images.Images[i]);
            }
            return indexes;
        }

        /// <summary>
        /// Index of the system's icon for files with the extension (e.g. ".txt"), added on first
        /// request; the system's default file icon where it has none of its own.
        /// </summary>
        public int GetServerIconIndex(string extension)
        {
            int index;
            if (!extensionIndexes.TryGetValue(extension, out index))
            {
                string sample = Path.Combine(Path.GetTempPath(), "icon" + extension);
                Icon icon;
                try
                {
                    File.WriteAllBytes(sample, new byte[0]);
                    icon = Icon.ExtractAssociatedIcon(sample) ?? SystemIcons.Application;
                }
                catch (Exception)
                {
                    icon = SystemIcons.Application;
                }
                finally
                {
                    File.Delete(sample);
                }
                index = Add(icon.ToBitmap());
                extensionIndexes[extension] = index;
            }
            return index;
        }

        private int Add(Image image)
        {
            serverLargeImgList.Images.Add(image);
            serverImageList.Images.Add(image);
            return serverImageList.Images.Count - 1;
        }
    }
}
