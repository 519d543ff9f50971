using System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// Something stored on the server: a computer, a folder or a file.
    /// </summary>
    [Serializable]
    public abstract class Resource
    {
        /// <summary>The name shown for the resource (computer, folder or file name).</summary>
        public string Name;

        public Resource Clone()
        {
            return (Resource)MemberwiseClone();
        }

        /// <summary>Drops what the resource loaded below it, so that it is loaded anew when asked for.</summary>
        internal virtual void Unload()
        {
        }

        /// <summary>Deletes the versions the criteria select.</summary>
        public abstract void Delete(DeleteCriteria criteria);

        /// <summary>Last part of a server path, e.g. "a.txt" of "PC\C_ROOT\a.txt".</summary>
        internal static string LastPart(string path)
        {
            path = path.TrimEnd('\\');
            return path.Substring(path.LastIndexOf('\\') + 1);
        }
    }
}
