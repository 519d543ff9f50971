// Part of the stand-in for the local backup service: its backup tasks, kept in Tasks.dat, with their
// next run times and the counting of the files they take.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using DalnoVan.Common.Scheduler;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Utils.IO;

namespace OnlineBackupService
{
    internal class TasksManager : RemoteObject, ITasksManager
    {
        private readonly object sync = new object();
        private readonly string path;
        private ScheduleTasks tasks = new ScheduleTasks();
        private bool loaded;

        public TasksManager(string path)
        {
            this.path = path;
            ThreadPool.QueueUserWorkItem(state => Load());
        }

        /// <summary>
        /// The task whose backup is running, set by the backup engine.
        /// </summary>
        internal string CurrentTaskName { get; set; }

        private void Load()
        {
            lock (sync)
            {
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        tasks = (ScheduleTasks)new BinaryFormatter().Deserialize(stream);
                    }
                }
                loaded = true;
            }
            Raise(TasksLoaded);
        }

        private void Save()
        {
            using (FileStream stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, tasks);
            }
        }

        private static void Raise(DalnoVan.Known.Objects.Framework.Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private IEnumerable<ScheduleTask> All
        {
            get { return tasks.Cast<ScheduleTask>(); }
        }

        private ScheduleTask Find(string taskName)
        {
            return All.FirstOrDefault(t => t.TaskName == taskName);
        }

        public bool IsTasksLoaded()
        {
            lock (sync)
            {
                return loaded;
            }
        }

        public bool IsAllTasksActive()
        {
            lock (sync)
            {
                return tasks.Count > 0 && All.All(t => t.Active);
            }
        }

        public ScheduleTasks GetAllTasks()
        {
            lock (sync)
            {
                ScheduleTasks copy = new ScheduleTasks();
                copy.AddRange(tasks);
                return copy;
            }
        }

        public string[] GetAllTaskNames()
        {
            lock (sync)
            {
                return All.Select(t => t.TaskName).ToArray();
            }
        }

        public ScheduleTask GetTaskByName(string taskName)
        {
            lock (sync)
            {
                return Find(taskName);
            }
        }

        public string CreateNewTaskName()
        {
            lock (sync)
            {
                int number = 1;
                while (Find("Task " + number) != null)
                {
                    number++;
                }
                return "Task " + number;
            }
        }

        /// <summary>
        /// Saves the task in place of the one with its ID; tasks are kept by ID, so a task may bear
        /// another's name.
        /// </summary>
        public void AddOrUpdateTask(ScheduleTask task, string oldTaskName)
        {
            lock (sync)
            {
                ScheduleTask old = All.FirstOrDefault(t => t.Equals(task));
                int index = old == null ? tasks.Count : tasks.IndexOf(old);
                tasks.Remove(old);
                task.IsNewTask = false;
                tasks.Insert(index, task);
                Save();
            }
            Raise(TasksSaved);
        }

        /// <summary>
        /// Notes on the stored task that its backup starts now.
        /// </summary>
        internal void Started(ScheduleTask task)
        {
            lock (sync)
            {
                ScheduleTask stored = All.FirstOrDefault(t => t.Equals(task));
                if (stored == null)
                {
                    return;
                }
                stored.RealScheduler.LastStart = task.RealScheduler.LastStart = DateTime.Now;
                Save();
            }
            Raise(TasksSaved);
        }

        public void DeleteTask(string taskName)
        {
            lock (sync)
            {
                tasks.Remove(Find(taskName));
                Save();
            }
            Raise(TasksSaved);
        }

        public void SetEditingStatus(string taskName, bool editing)
        {
            lock (sync)
            {
                ScheduleTask task = Find(taskName);
                if (task != null)
                {
                    task.Editing = editing;
                }
            }
        }

        public string GetCurrentTaskName()
        {
            return CurrentTaskName;
        }

        public ScheduleTask GetNextStartTask()
        {
            lock (sync)
            {
                return All.Where(t => t.Active && t.NextStart() != DateTime.MaxValue)
                    .OrderBy(t => t.NextStart()).FirstOrDefault();
            }
        }

        public void ResetCounting(ScheduleTask task)
        {
            ThreadPool.QueueUserWorkItem(state => Count(task));
        }

        /// <summary>
        /// Walks the task's files and folders as its filter and hidden-files setting take them,
        /// reporting progress every 100 files, and saves the totals into the stored task.
        /// </summary>
        private void Count(ScheduleTask task)
        {
            long size = 0;
            long files = 0;
            Stack<string> pending = new Stack<string>();
            foreach (ClientFile file in task.Files)
            {
                pending.Push(file.OriginalName);
            }
            foreach (ClientFolder folder in task.Folders)
            {
                pending.Push(folder.OriginalName);
            }
            while (pending.Count > 0)
            {
                string item = pending.Pop();
                try
                {
                    if (Directory.Exists(item))
                    {
                        foreach (string entry in Directory.GetFileSystemEntries(item))
                        {
                            if (task.ShowHiddenFiles || (File.GetAttributes(entry) & FileAttributes.Hidden) == 0)
                            {
                                pending.Push(entry);
                            }
                        }
                    }
                    else if (File.Exists(item) && Takes(task, item))
                    {
                        size += new FileInfo(item).Length;
                        if (++files % 100 == 0)
                        {
                            ReportCounting(task.TaskName, size, files);
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            ScheduleTask stored;
            lock (sync)
            {
                stored = All.FirstOrDefault(t => t.Equals(task));
                if (stored != null)
                {
                    stored.TotalSize = size;
                    stored.TotalFiles = files;
                    Save();
                }
            }
            ReportCounting(task.TaskName, size, files);
            if (stored != null)
            {
                Raise(TasksSaved);
            }
            DalnoVan.Known.Objects.Framework.Action<string, long, long> counted = TaskCounted;
            if (counted != null)
            {
                counted(task.TaskName, size, files);
            }
        }

        private void ReportCounting(string taskName, long size, long files)
        {
            DalnoVan.Known.Objects.Framework.Action<string, long, long> handler = TaskCounting;
            if (handler != null)
            {
                handler(taskName, size, files);
            }
        }

        /// <summary>
        /// Whether the task's filter lets the file through.
        /// </summary>
        internal static bool Takes(ScheduleTask task, string file)
        {
            return FilterItem.Takes(task.FilterType, task.Filter, file);
        }

        public event DalnoVan.Known.Objects.Framework.Action TasksLoaded;

        public event DalnoVan.Known.Objects.Framework.Action TasksSaved;

        public event DalnoVan.Known.Objects.Framework.Action<string, long, long> TaskCounting;

        public event DalnoVan.Known.Objects.Framework.Action<string, long, long> TaskCounted;
    }
}
