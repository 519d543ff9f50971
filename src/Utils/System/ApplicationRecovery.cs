using System;
using System.Runtime.InteropServices;

namespace DalnoVan.Utils.System
{
    /// <summary>
    /// Windows application recovery (Vista and later): tells Windows that recovery after a crash ended.
    /// </summary>
    public static class ApplicationRecovery
    {
        [DllImport("kernel32.dll", EntryPoint = "ApplicationRecoveryFinished")]
        private static extern void NativeRecoveryFinished([MarshalAs(UnmanagedType.Bool)] bool success);

        /// <summary>
        /// Where Windows' recovery is missing there is no recovery to end, and nothing is done.
        /// </summary>
        public static void ApplicationRecoveryFinished(bool success)
        {
            try
            {
                NativeRecoveryFinished(success);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }
}
