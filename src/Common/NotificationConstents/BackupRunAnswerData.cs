using System;
using DalnoVan.Entities;

namespace DalnoVan.Common.NotificationConstents
{
    /// <summary>
    /// The question whether to run a task's backup, and the answer given (None until answered).
    /// </summary>
    [Serializable]
    public class BackupRunAnswerData
    {
        public BackupRunAnswerData(string taskName)
        {
            TaskName = taskName;
            Answer = BackupRunAnswers.None;
        }

        public string TaskName { get; private set; }

        public BackupRunAnswers Answer { get; set; }
    }
}
