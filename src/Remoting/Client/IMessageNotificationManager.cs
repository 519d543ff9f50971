using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client
{
    /// <summary>
    /// Passes on the messages for the user that reach the service.
    /// </summary>
    public interface IMessageNotificationManager
    {
        event ReceiveClientMessageHandler ReceiveClientMessage;
    }
}
