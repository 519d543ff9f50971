/*
 * The send methods forward straight to the service's IEMailService at the given URL. Completion
 * comes back as a named remote event, which reaches local code in two ways: subscribers of the
 * matching event and the single delegate in the matching handler property. Action is the project's
 * own delegate, named by alias because System is imported too.
 */
using System;
using DalnoVan.Remoting.Client.Interfaces;
using Action = DalnoVan.Known.Objects.Framework.Action;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's mail service; its sent events and handlers run here.
    /// </summary>
    public class EMailServiceProxy : RemoteProxy, IEMailService
    {
        private readonly IEMailService remote;

        public EMailServiceProxy(string url) : base(url)
        {
            remote = (IEMailService)Activator.GetObject(typeof(IEMailService), url);
        }

        public void SendEMail(string kind, string text)
        {
            remote.SendEMail(kind, text);
        }

        public void SendKeyByEmail(string userName, string serviceUrl)
        {
            remote.SendKeyByEmail(userName, serviceUrl);
        }

        public void SendPasswordByEmail(string userName, string serviceUrl)
        {
            remote.SendPasswordByEmail(userName, serviceUrl);
        }

        public Action KeyByEMailSentHandler { get; set; }

        public Action PasswordByEMailSentHandler { get; set; }

        public event Action KeyByEMailSent;

        public event Action PasswordByEMailSent;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // Event names other than the two sent events are ignored.
            if (eventName == "KeyByEMailSent")
            {
                // Both targets are optional. With only KeyByEMailSentHandler set, Raise skips the
                // event and calls the handler.
                Raise(KeyByEMailSent, KeyByEMailSentHandler);
            }
            else if (eventName == "PasswordByEMailSent")
            {
                Raise(PasswordByEMailSent, PasswordByEMailSentHandler);
            }
        }

        /// <summary>
        /// Event subscribers run before the handler property, so an exception from a subscriber
        /// keeps the handler from running.
        /// </summary>
        private static void Raise(Action sent, Action handler)
        {
            if (sent != null)
            {
                sent();
            }
            if (handler != null)
            {
                handler();
            }
        }
    }
}
