/*
 * Client-side ITasksManager that forwards each query and command to the remote tasks manager at
 * the url and raises the service's events again here. ResetCounting and OnTaskCounted share the
 * counted map, keyed by task name. The first records the caller's task object and
 * SynchronizationContext before asking the service to count; the second takes that entry out when
 * TaskCounted arrives and posts the totals back to that context. A second ResetCounting for the
 * same name before the result replaces the entry, so only the latest task object is filled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DalnoVan.Common.Scheduler;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's tasks manager and raises its events here. A task handed to
    /// ResetCounting gets its counted size and number of files when the count has finished, on the
    /// thread that asked (as a task not saved yet has no other copy to take them).
    /// </summary>
    public class TasksManagerProxy : RemoteProxy, ITasksManager
    {
        private readonly ITasksManager remote;
        /// <summary>
        /// Pending counts: task name to the task object to fill and the context it was asked from.
        /// It is locked on itself, as ResetCounting and OnTaskCounted may run on different threads.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<ScheduleTask, SynchronizationContext>> counted =
            new Dictionary<string, KeyValuePair<ScheduleTask, SynchronizationContext>>();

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
            lock (counted)
            {
                // The entry is stored before the remote call, so a TaskCounted that comes back
                // quickly still finds it. SynchronizationContext.Current is null on a thread
                // without one, such as a plain worker thread; OnTaskCounted then fills the task on
                // the event's own thread.
                counted[task.TaskName] = new KeyValuePair<ScheduleTask, SynchronizationContext>(task, SynchronizationContext.Current);
            }
            remote.ResetCounting(task);
        }

        public event Known.Objects.Framework.Action TasksLoaded;

        public event Known.Objects.Framework.Action TasksSaved;

        public event Known.Objects.Framework.Action<string, long, long> TaskCounting;

        public event Known.Objects.Framework.Action<string, long, long> TaskCounted;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // TasksLoaded and TasksSaved share one handler type, so the name picks which event to
            // read; for any other name handler is null and nothing is raised here.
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
            // This runs even with no TaskCounted subscriber, because a pending task still has to
            // get its totals.
            if (eventName == "TaskCounted")
            {
                OnTaskCounted((string)arguments[0], (long)arguments[1], (long)arguments[2]);
            }
        }

        private void OnTaskCounted(string taskName, long size, long files)
        {
            KeyValuePair<ScheduleTask, SynchronizationContext> entry;
            lock (counted)
            {
                // A found entry is removed, so each count result is used once; for a name never
                // passed to ResetCounting, entry stays at its default, with a null task and a null
                // context.
                if (counted.TryGetValue(taskName, out entry))
                {
                    counted.Remove(taskName);
                }
            }
            // The task is filled before TaskCounted is raised, so subscribers already see the new
            // totals on it; the event gets size before files, in the order the service sent them.
            SendOrPostCallback fill = delegate
            {
                if (entry.Key != null)
                {
                    entry.Key.TotalFiles = files;
                    entry.Key.TotalSize = size;
                }
                Known.Objects.Framework.Action<string, long, long> handler = TaskCounted;
                if (handler != null)
                {
                    handler(taskName, size, files);
                }
            };
            if (entry.Value != null)
            {
                // Post queues the work on the captured context, so OnTaskCounted returns before
                // the task is filled; without a context the work runs at once on the current
                // thread.
                entry.Value.Post(fill, null);
            }
            else
            {
                fill(null);
            }
        }
    }
}
