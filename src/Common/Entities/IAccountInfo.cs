namespace DalnoVan.Common.Entities
{
    /// <summary>
    /// The backup account as the backup server describes it.
    /// </summary>
    public interface IAccountInfo
    {
        /// <summary>
        /// The account's storage in MB; -1 when unlimited.
        /// </summary>
        double MaxSize { get; }

        /// <summary>
        /// The storage the account uses, in MB.
        /// </summary>
        double UsedSize { get; }
    }
}
