using System;
using System.Collections;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// The backup service's tasks, each a ScheduleTask.
    /// </summary>
    [Serializable]
    public class ScheduleTasks : ArrayList
    {
        /// <summary>
        /// The task with that ID, or null.
        /// </summary>
        public ScheduleTask GetTaskById(string id)
        {
            foreach (ScheduleTask task in this)
            {
                if (task.ID == id)
                {
                    return task;
                }
            }
            return null;
        }
    }
}
