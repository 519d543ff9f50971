// Part of the stand-in for the local backup service: the questions it asks the client's user
// interface, answered by the handlers the client keeps in its GuiServiceCommunicationProxy.
using System;

namespace OnlineBackupService
{
    internal class GuiServiceCommunication : RemoteObject
    {
        /// <summary>
        /// Whether the user checked "shut down when done"; false without a client.
        /// </summary>
        public bool IsShutdownChecked()
        {
            return (bool)Ask("IsShutdownCheckedHandler", TimeSpan.FromSeconds(10), false);
        }
    }
}
