namespace DalnoVan.Forms
{
    /// <summary>
    /// A view that sets its texts from the string table.
    /// </summary>
    public interface ILocalizableView
    {
        void Localize();
    }
}
