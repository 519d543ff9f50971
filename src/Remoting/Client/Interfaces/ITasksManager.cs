using DalnoVan.Common.Scheduler;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The backup service's tasks. Tasks are handed out by value: a change reaches the service only
    /// through AddOrUpdateTask.
    /// </summary>
    public interface ITasksManager
    {
        /// <summary>
        /// False while the service is still reading its tasks.
        /// </summary>
        bool IsTasksLoaded();

        ScheduleTasks GetAllTasks();

        /// <summary>
        /// True when there are tasks and all of them are active (run on their schedules).
        /// </summary>
        bool IsAllTasksActive();

        string[] GetAllTaskNames();

        /// <summary>
        /// The task of that name, or null.
        /// </summary>
        ScheduleTask GetTaskByName(string taskName);

        /// <summary>
        /// A name that no task has yet.
        /// </summary>
        string CreateNewTaskName();

        /// <summary>
        /// Saves the task in place of the one with the same ID, or as a new one, and raises
        /// TasksSaved; oldTaskName is the name the task had.
        /// </summary>
        void AddOrUpdateTask(ScheduleTask task, string oldTaskName);

        /// <summary>
        /// Removes the task and raises TasksSaved.
        /// </summary>
        void DeleteTask(string taskName);

        void SetEditingStatus(string taskName, bool editing);

        /// <summary>
        /// The name of the task whose backup is running, or null.
        /// </summary>
        string GetCurrentTaskName();

        /// <summary>
        /// The active task that runs next, or null.
        /// </summary>
        ScheduleTask GetNextStartTask();

        /// <summary>
        /// Counts the task's files again in the background: TaskCounting reports the progress, then
        /// the task is saved with its new size (when the service has it) and TaskCounted reports it.
        /// </summary>
        void ResetCounting(ScheduleTask task);

        event Action TasksLoaded;

        event Action TasksSaved;

        /// <summary>
        /// Task name, size in bytes and number of files found so far.
        /// </summary>
        event Action<string, long, long> TaskCounting;

        /// <summary>
        /// Task name, size in bytes and number of files once a count has finished.
        /// </summary>
        event Action<string, long, long> TaskCounted;
    }
}
