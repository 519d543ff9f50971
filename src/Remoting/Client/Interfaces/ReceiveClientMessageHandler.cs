/*
 * Callback type that takes one ClientMessage and returns nothing.
 */
using DalnoVan.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void ReceiveClientMessageHandler(ClientMessage message);
}
