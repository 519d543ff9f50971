using DalnoVan.Common.Entities;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// The client's copy of the account info the backup service holds.
    /// </summary>
    public class AccountEngine
    {
        private AccountEngine()
        {
        }

        /// <summary>
        /// The account info as of the last RefreshAccount; null when the service had none.
        /// </summary>
        public IAccountInfo Account { get; private set; }

        public void RefreshAccount()
        {
            Account = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.CurrentAccount;
        }
    }
}
