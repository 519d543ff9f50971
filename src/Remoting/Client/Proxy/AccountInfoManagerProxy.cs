/*
 * Wraps a remoting reference to the service's IAccountInfoManager at the given URL. CurrentAccount
 * is fetched from the service on every read, never cached. Remote events arrive by name through
 * OnRemoteEvent. Only AccountChanged is acted on, with its first argument cast to IAccountInfo;
 * other names and a missing subscriber are ignored.
 */
using System;
using DalnoVan.Common.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's account info manager and raises its AccountChanged here.
    /// </summary>
    public class AccountInfoManagerProxy : RemoteProxy, IAccountInfoManager
    {
        private readonly IAccountInfoManager remote;

        public AccountInfoManagerProxy(string url) : base(url)
        {
            remote = (IAccountInfoManager)Activator.GetObject(typeof(IAccountInfoManager), url);
        }

        public IAccountInfo CurrentAccount
        {
            get { return remote.CurrentAccount; }
        }

        public event AccountChangedHandler AccountChanged;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // Copied to a local so that an unsubscribe between the check and the call cannot leave
            // it null.
            AccountChangedHandler handler = AccountChanged;
            if (eventName == "AccountChanged" && handler != null)
            {
                handler((IAccountInfo)arguments[0]);
            }
        }
    }
}
