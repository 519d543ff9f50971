/*
 * Lists the account's computers by asking the service for their names and wrapping each name in a
 * Computer; no folder or mailbox data is fetched until a Computer's members are read.
 */
using System;
using System.Collections;
using DalnoVan.Service.Communication;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// The computers the account has stored data for.
    /// </summary>
    [Serializable]
    public class Computers : Resources
    {
        protected override ArrayList Load()
        {
            ArrayList result = new ArrayList();
            foreach (string name in CommunicationService.Service.GetComputers())
            {
                result.Add(new Computer(name));
            }
            return result;
        }
    }
}
