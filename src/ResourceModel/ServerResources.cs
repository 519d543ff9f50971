using DalnoVan.Remoting.Client.Factory;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// Entry point of what the account has stored on the server.
    /// </summary>
    public static class ServerResources
    {
        private static Computers computers;
        private static string userName;

        /// <summary>The account's computers, loaded on first use and again when the account changed.</summary>
        public static Computers Computers
        {
            get
            {
                string current = RemoteServiceSettings.Settings.Account.UserName;
                if (computers == null || current != userName)
                {
                    userName = current;
                    computers = new Computers();
                    computers.Refresh();
                }
                return computers;
            }
        }
    }
}
