namespace DalnoVan.Facade
{
    /// <summary>
    /// Custom service control commands (128-255) the client sends through BAServiceManager.
    /// </summary>
    public static class ServiceCommands
    {
        /// <summary>
        /// Read the backup tasks and their schedules again.
        /// </summary>
        public const int ScheduleReload = 130;

        /// <summary>
        /// Read ServiceSettings.xml again.
        /// </summary>
        public const int WatchSettings = 131;
    }
}
