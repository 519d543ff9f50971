namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Raised when a task is switched between online and local (offline) backup.
    /// </summary>
    public delegate void TaskTypeChanged(bool online);
}
