using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Raises the service's ReceiveClientMessage here.
    /// </summary>
    public class MessageNotificationManagerProxy : RemoteProxy, IMessageNotificationManager
    {
        public MessageNotificationManagerProxy(string url) : base(url)
        {
        }

        public event ReceiveClientMessageHandler ReceiveClientMessage;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // The handler is copied first, so an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            ReceiveClientMessageHandler handler = ReceiveClientMessage;
            if (eventName == "ReceiveClientMessage" && handler != null)
            {
                handler((ClientMessage)arguments[0]);
            }
        }
    }
}
