using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Keeps the client's answering handlers here; the service's question arrives through the
    /// sink as an event named after the handler, with the RemoteAnswer to give the answer to (false,
    /// or null for a missed task, while no handler is set).
    /// </summary>
    public class GuiServiceCommunicationProxy : RemoteProxy, IGuiServiceCommunication
    {
        public GuiServiceCommunicationProxy(string url) : base(url)
        {
        }

        public IsShutdownCheckedHandler IsShutdownCheckedHandler { get; set; }

        public SchouldRunExpiredTaskHandler SchouldRunExpiredTaskHandler { get; set; }

        public SelectedOverwriteStateByUserHandler SelectedOverwriteStateByUserHandler { get; set; }

        public ShouldTurnOffComputerHandler ShouldTurnOffComputerHandler { get; set; }

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            IsShutdownCheckedHandler handler = IsShutdownCheckedHandler;
            if (eventName == "IsShutdownCheckedHandler")
            {
                ((RemoteAnswer)arguments[0]).Give(handler != null && handler());
            }
            else if (eventName == "SchouldRunExpiredTaskHandler")
            {
                SchouldRunExpiredTaskHandler expired = SchouldRunExpiredTaskHandler;
                ((RemoteAnswer)arguments[0]).Give(expired == null ? (object)null : expired((string)arguments[1]));
            }
            else if (eventName == "SelectedOverwriteStateByUserHandler")
            {
                SelectedOverwriteStateByUserHandler overwrite = SelectedOverwriteStateByUserHandler;
                ((RemoteAnswer)arguments[0]).Give(overwrite == null ? new OverWriteState(OverWriteStatus.No, false)
                    : overwrite((string)arguments[1], (ResourceFileType)arguments[2]));
            }
            else if (eventName == "ShouldTurnOffComputerHandler")
            {
                ShouldTurnOffComputerHandler turnOff = ShouldTurnOffComputerHandler;
                ((RemoteAnswer)arguments[0]).Give(turnOff != null && turnOff());
            }
        }
    }
}
