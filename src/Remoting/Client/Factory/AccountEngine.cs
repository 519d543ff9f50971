using System;
using DalnoVan.Common.Entities;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.Text;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// The client's copy of the account info the backup service holds.
    /// </summary>
    public class AccountEngine
    {
        private bool subscribed;

        private AccountEngine()
        {
        }

        public static AccountEngine Instance
        {
            get { return Singleton<AccountEngine>.Instance; }
        }

        /// <summary>
        /// The account info as of the last RefreshAccount or service notice; null when the service had none.
        /// </summary>
        public IAccountInfo Account { get; private set; }

        /// <summary>
        /// Raised when the account info has been taken up anew.
        /// </summary>
        public event AccountChangedHandler AccountChanged;

        /// <summary>
        /// Restores need an account to read the stored files from.
        /// </summary>
        public bool IsRestoreEnabled
        {
            get { return Account != null; }
        }

        public bool IsUnlimited
        {
            get { return Account != null && Account.MaxSize < 0; }
        }

        public void RefreshAccount()
        {
            IAccountInfoManager manager = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager;
            if (!subscribed)
            {
                manager.AccountChanged += OnAccountChanged;
                subscribed = true;
            }
            OnAccountChanged(manager.CurrentAccount);
        }

        private void OnAccountChanged(IAccountInfo newAccount)
        {
            Account = newAccount;
            AccountChangedHandler handler = AccountChanged;
            if (handler != null)
            {
                handler(newAccount);
            }
        }

        /// <summary>
        /// The used share of the account's storage in percent (0 to 100); 0 when unlimited or unknown.
        /// </summary>
        public int GetAccountUsage()
        {
            IAccountInfo account = Account;
            if (account == null || account.MaxSize <= 0)
            {
                return 0;
            }
            return (int)Math.Min(100, Math.Max(0, account.UsedSize * 100 / (account.MaxSize * 1048576)));
        }

        /// <summary>
        /// The used storage, and the account's storage unless unlimited.
        /// </summary>
        public string GetAccountUsageText()
        {
            IAccountInfo account = Account;
            if (account == null)
            {
                return ResourceStrings.GetString("UNKNOWN");
            }
            string used = StringUtils.DisplaySizeFromBytes(account.UsedSize);
            return IsUnlimited
                ? MessageFormat.DoFormat(ResourceStrings.GetString("ACCOUNT_USAGE_UNLIMITED"), used)
                : MessageFormat.DoFormat(ResourceStrings.GetString("ACCOUNT_USAGE"), used,
                    StringUtils.DisplaySizeFromBytes(account.MaxSize * 1024 * 1024));
        }
    }
}
