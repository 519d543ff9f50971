using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// The task that was changed while it was being edited.
    /// </summary>
    public class TaskUpdatedEventArgs : EventArgs
    {
        public TaskUpdatedEventArgs(ScheduleTask task)
        {
            Task = task;
        }

        public ScheduleTask Task { get; private set; }
    }
}
