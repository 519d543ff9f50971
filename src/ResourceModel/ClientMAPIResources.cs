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
        /// <param name="taskId">The task that takes the node.</param>
        /// <param name="root">Name of the MAPI root the node's path starts from.</param>
        public int Add(ELEMENT element, string taskId, string root)
        {
            return Add(new ClientMAPIResource(element, root));
        }
    }
}
