namespace DalnoVan.Entities
{
    /// <summary>
    /// Data of the "give-versions" notification: observers say which versions a listing should
    /// hold; MostRecentFiles asks for the newest version of each file only.
    /// </summary>
    public class GiveVersionsData
    {
        public bool MostRecentFiles;
    }
}
