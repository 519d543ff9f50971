using System;
using System.Collections.Generic;

namespace DalnoVan.MAPIPluginInteropLib
{
    /// <summary>
    /// The stored versions of a mailbox item, oldest first.
    /// </summary>
    [Serializable]
    public class VERSIONS : List<VERSION>
    {
    }
}
