using DalnoVan.Common.Scheduler;

namespace DalnoVan.Common.StateConstants
{
    /// <summary>
    /// Controller state data while a task is edited: the task, and its name before the edit
    /// (null for a task that is not saved yet).
    /// </summary>
    public class ScheduleTaskStateData
    {
        public ScheduleTaskStateData(ScheduleTask task, string oldTaskName)
        {
            Task = task;
            OldTaskName = oldTaskName;
        }

        public ScheduleTask Task { get; private set; }

        public string OldTaskName { get; private set; }
    }
}
