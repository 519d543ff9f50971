using System;
using System.Collections;
using DalnoVan.Plugins.MAPI;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A task's MAPI resources (ClientMAPIResource).
    /// </summary>
    [Serializable]
    public class ClientMAPIResources : ArrayList
    {
        /// <summary>
        /// Adds the node, shown from the root. The task's ID that the local view hands on is not
        /// kept: the list belongs to its task already.
        /// </summary>
        /// <param name="root">Name of the MAPI root the node's path starts from.</param>
        public int Add(ELEMENT element, string taskID, string root)
        {
            return Add(new ClientMAPIResource(element, root));
        }
    }
}
