// Part of the stand-in for the local backup service: the account info it gets from the backup
// server (the server stand-in) for the account of its settings, fetched at start, whenever the
// settings change and after each backup. The storage (MB, -1 for unlimited), type, active flag,
// status and profile are the server's; the used storage (bytes) is what it holds for this computer.
using System;
using System.Linq;
using System.Threading;
using DalnoVan.Common.Entities;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace OnlineBackupService
{
    internal class AccountInfoManager : RemoteObject, IAccountInfoManager
    {
        private IAccountInfo currentAccount;

        public IAccountInfo CurrentAccount
        {
            get { return currentAccount; }
        }

        public event AccountChangedHandler AccountChanged;

        /// <summary>
        /// Signs in with the settings' account and takes up its info; none when that fails.
        /// </summary>
        public void Refresh()
        {
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            IAccountInfo account = null;
            if (!string.IsNullOrEmpty(settings.Account.UserName))
            {
                CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                    settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
                try
                {
                    AccountInfo info = CommunicationService.Service.GetAccountInfo(settings.Account.UserName);
                    account = new AccountData(info.maxSize, UsedBytes(CommunicationService.Service), info);
                }
                catch (Exception)
                {
                    account = null;
                }
            }
            currentAccount = account;
            AccountChangedHandler handler = AccountChanged;
            if (handler != null)
            {
                handler(account);
            }
        }

        /// <summary>
        /// The size of all versions the server holds for this computer, in bytes (0 when it holds none).
        /// </summary>
        private static double UsedBytes(BAWebService2 server)
        {
            string computer = Environment.MachineName;
            try
            {
                server.StartFolderSizeCalculation(string.Empty, computer);
                for (int i = 0; i < 50; i++)
                {
                    FolderSizeCalculationResult result = server.GetFolderSizeCalculationResult(computer);
                    if (result.State == FolderSizeCalculationJobState.Finished)
                    {
                        return result.Result.Last().Value;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        private class AccountData : MarshalByRefObject, IAccountInfo
        {
            public AccountData(double maxSize, double usedSize, AccountInfo info)
            {
                MaxSize = maxSize;
                UsedSize = usedSize;
                AccountType = info.accountType;
                Active = info.active;
                Status = info.status;
                UserProfile = info.userProfile;
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }

            public double MaxSize { get; private set; }

            public double UsedSize { get; private set; }

            public int AccountType { get; private set; }

            public bool Active { get; private set; }

            public int Status { get; private set; }

            public UserProfileTypes UserProfile { get; private set; }
        }
    }
}
