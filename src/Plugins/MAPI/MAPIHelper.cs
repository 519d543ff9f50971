namespace DalnoVan.Plugins.MAPI
{
    /// <summary>
    /// Where mailbox (MAPI) backups are kept on the server.
    /// </summary>
    public static class MAPIHelper
    {
        /// <summary>The folder below each computer that holds its mailbox backups.</summary>
        public static string Server_GetMAPIDirectory()
        {
            return "MAPI";
        }
    }
}
