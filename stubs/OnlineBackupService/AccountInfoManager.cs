// Part of the stand-in for the local backup service: the account info it gets from the backup
// server when it signs in. Signing in comes with the web service stand-in, so until then it has none.
using DalnoVan.Common.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class AccountInfoManager : RemoteObject, IAccountInfoManager
    {
        private IAccountInfo currentAccount;

        public IAccountInfo CurrentAccount
        {
            get { return currentAccount; }
        }
    }
}
