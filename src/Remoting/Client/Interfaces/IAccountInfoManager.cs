using DalnoVan.Common.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The account info the backup service holds.
    /// </summary>
    public interface IAccountInfoManager
    {
        /// <summary>
        /// The account info, or null while the service has none.
        /// </summary>
        IAccountInfo CurrentAccount { get; }
    }
}
