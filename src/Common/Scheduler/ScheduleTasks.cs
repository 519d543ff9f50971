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
    }
}
