using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Keeps the client's answering handlers here; the service's question arrives through the
    /// sink as an event named after the handler, with the RemoteAnswer to give the answer to (false
    /// while no handler is set).
    /// </summary>
    public class GuiServiceCommunicationProxy : RemoteProxy, IGuiServiceCommunication
    {
        public GuiServiceCommunicationProxy(string url) : base(url)
        {
        }

        public IsShutdownCheckedHandler IsShutdownCheckedHandler { get; set; }

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            IsShutdownCheckedHandler handler = IsShutdownCheckedHandler;
            if (eventName == "IsShutdownCheckedHandler")
            {
                ((RemoteAnswer)arguments[0]).Give(handler != null && handler());
            }
        }
    }
}
