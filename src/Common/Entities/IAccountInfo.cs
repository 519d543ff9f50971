namespace DalnoVan.Common.Entities
{
    /// <summary>
    /// The backup account as the backup server describes it.
    /// </summary>
    public interface IAccountInfo
    {
    }
}
