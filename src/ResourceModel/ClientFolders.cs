using System;
using System.Collections;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A task's folders (ClientFolder); a path added makes its ClientFolder.
    /// </summary>
    [Serializable]
    public class ClientFolders : ArrayList
    {
        public int Add(string path)
        {
            return base.Add(new ClientFolder(path));
        }
    }
}
