using DalnoVan.Common.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void AccountChangedHandler(IAccountInfo newAccount);

    /// <summary>
    /// The account info the backup service holds.
    /// </summary>
    public interface IAccountInfoManager
    {
        /// <summary>
        /// The account info, or null while the service has none.
        /// </summary>
        IAccountInfo CurrentAccount { get; }

        /// <summary>
        /// Raised when the service has fetched the account info anew.
        /// </summary>
        event AccountChangedHandler AccountChanged;
    }
}
