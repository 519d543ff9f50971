using System.Collections;

namespace DalnoVan.Plugins.MAPI
{
    /// <summary>
    /// The MAPI nodes (ELEMENT) ticked in the local view.
    /// </summary>
    public class MAPIArrayList : ArrayList
    {
    }
}
