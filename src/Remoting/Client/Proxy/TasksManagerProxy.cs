using System;
using DalnoVan.Common.Scheduler;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's tasks manager and raises its events here.
    /// </summary>
    public class TasksManagerProxy : RemoteProxy, ITasksManager
    {
        private readonly ITasksManager remote;

        public TasksManagerProxy(string url) : base(url)
        {
            remote = (ITasksManager)Activator.GetObject(typeof(ITasksManager), url);
        }

        public bool IsTasksLoaded()
        {
            return remote.IsTasksLoaded();
        }

        public bool IsAllTasksActive()
        {
            return remote.IsAllTasksActive();
        }

        public ScheduleTasks GetAllTasks()
        {
            return remote.GetAllTasks();
        }

        public string[] GetAllTaskNames()
        {
            return remote.GetAllTaskNames();
        }

        public ScheduleTask GetTaskByName(string taskName)
        {
            return remote.GetTaskByName(taskName);
        }

        public string CreateNewTaskName()
        {
            return remote.CreateNewTaskName();
        }

        public void AddOrUpdateTask(ScheduleTask task, string oldTaskName)
        {
            remote.AddOrUpdateTask(task, oldTaskName);
        }

        public void DeleteTask(string taskName)
        {
            remote.DeleteTask(taskName);
        }

        public void SetEditingStatus(string taskName, bool editing)
        {
            remote.SetEditingStatus(taskName, editing);
        }

        public string GetCurrentTaskName()
        {
            return remote.GetCurrentTaskName();
        }

        public ScheduleTask GetNextStartTask()
        {
            return remote.GetNextStartTask();
        }

        public void ResetCounting(ScheduleTask task)
        {
            remote.ResetCounting(task);
        }

        public event Known.Objects.Framework.Action TasksLoaded;

        public event Known.Objects.Framework.Action TasksSaved;

        public event Known.Objects.Framework.Action<string, long, long> TaskCounting;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            Known.Objects.Framework.Action handler = eventName == "TasksLoaded" ? TasksLoaded : eventName == "TasksSaved" ? TasksSaved : null;
            if (handler != null)
            {
                handler();
            }
            Known.Objects.Framework.Action<string, long, long> counting = TaskCounting;
            if (eventName == "TaskCounting" && counting != null)
            {
                counting((string)arguments[0], (long)arguments[1], (long)arguments[2]);
            }
        }
    }
}
