using System;
using System.Collections;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A task's files (ClientFile); a path added makes its ClientFile.
    /// </summary>
    [Serializable]
    public class ClientFiles : ArrayList
    {
        public int Add(string path)
        {
            return base.Add(new ClientFile(path));
        }
    }
}
