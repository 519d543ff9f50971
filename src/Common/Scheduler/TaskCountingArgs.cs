using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Progress of counting a task's files: the size and number of files found so far.
    /// </summary>
    public class TaskCountingArgs : EventArgs
    {
        public TaskCountingArgs(string taskName, long size, long filesCount)
        {
            TaskName = taskName;
            Size = size;
            FilesCount = filesCount;
        }

        public string TaskName { get; private set; }

        public long Size { get; private set; }

        public long FilesCount { get; private set; }
    }
}
