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
        /// The storage the account uses, in bytes.
        /// </summary>
        double UsedSize { get; }

        /// <summary>
        /// The account type; 0 for a group account.
        /// </summary>
        int AccountType { get; }

        /// <summary>
        /// Whether the server has the account enabled.
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// The server's status code of the account.
        /// </summary>
        int Status { get; }

        /// <summary>
        /// The profile that decides which options the client shows.
        /// </summary>
        DalnoVan.WebService.BAService.UserProfileTypes UserProfile { get; }
    }
}
