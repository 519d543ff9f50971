using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// The client's view of the scheduler: the task being edited.
    /// </summary>
    public class SchedulerService
    {
        private SchedulerService()
        {
        }

        /// <summary>
        /// The task in the controller's state data, or null when no task is being edited.
        /// </summary>
        public ScheduleTask CurrentTask
        {
            get
            {
                ScheduleTaskStateData data = Controller.State.Data as ScheduleTaskStateData;
                return data == null ? null : data.Task;
            }
        }
    }
}
