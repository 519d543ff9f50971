using System;
using System.Collections;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A task's resources of one kind; a name added makes its resource of type T.
    /// </summary>
    [Serializable]
    public class ClientResources<T> : ArrayList
    {
        public int Add(string name)
        {
            return base.Add(Activator.CreateInstance(typeof(T), name));
        }

        /// <param name="trimToSize">Also gives back the list's spare capacity.</param>
        public void Clear(bool trimToSize)
        {
            Clear();
            if (trimToSize)
            {
                TrimToSize();
            }
        }
    }
}
