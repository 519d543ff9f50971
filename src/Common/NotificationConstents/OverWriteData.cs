using System;
using DalnoVan.Backuper;

namespace DalnoVan.Common.NotificationConstents
{
    /// <summary>
    /// A "file-overwrite" question: the file, the kind of resource, and the answer given.
    /// </summary>
    [Serializable]
    public class OverWriteData
    {
        public OverWriteData(string fileName, OverWriteState overWrite, ResourceFileType resourceFileType)
        {
            FileName = fileName;
            OverWrite = overWrite;
            ResourceFileType = resourceFileType;
        }

        public string FileName { get; private set; }

        public OverWriteState OverWrite { get; set; }

        public ResourceFileType ResourceFileType { get; private set; }
    }
}
