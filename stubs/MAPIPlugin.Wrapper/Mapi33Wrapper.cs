// Stands in for MAPIPlugin.Wrapper.Mapi33Wrapper, the Windows-only wrapper of Outlook's MAPI
// subsystem (MAPI32.dll / Exchange MAPI CDO). It answers as that wrapper does on a machine
// without Outlook or Exchange MAPI: every check reports that the MAPI subsystem is not installed.
using System;

namespace MAPIPlugin.Wrapper
{
    public class Mapi33Wrapper : IDisposable
    {
        private const string NotInstalled = "The MAPI subsystem (Microsoft Outlook or Exchange MAPI) is not installed on this computer.";

        public Mapi33Wrapper(string exchangeAdminAccount, int mailBatchSize)
        {
        }

        /// <summary>
        /// Checks that the installed MAPI matches this process's bitness; throws without MAPI.
        /// </summary>
        public void CheckFor64Bits()
        {
            throw new InvalidOperationException(NotInstalled);
        }

        /// <summary>
        /// Checks that MAPI can reach the local (or the remote) Exchange server; throws without MAPI.
        /// </summary>
        public void CheckPrerequisites(bool remote, string exchangeServer)
        {
            throw new InvalidOperationException(NotInstalled);
        }

        public void Dispose()
        {
        }
    }
}
