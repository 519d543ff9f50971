using System;
using System.Collections;
using System.Collections.Generic;
using DalnoVan.ResourceModel;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// A backup task: what it takes, how it filters files, its schedule and options. Kept by the
    /// backup service and handed to the client by value; tasks with the same ID are equal.
    /// </summary>
    [Serializable]
    public class ScheduleTask
    {
        private readonly List<FilterItem> noFilter = new List<FilterItem>();
        private long totalSize;
        private long inProcessTotalFiles;

        public ScheduleTask()
        {
            ID = Guid.NewGuid().ToString();
            TaskName = string.Empty;
            TaskDescription = string.Empty;
            Active = true;
            CreationDate = DateTime.Now;
            RealScheduler = new Once();
            ExceptFilesFilter = new List<FilterItem>();
            OnlyFilesFilter = new List<FilterItem>();
            Files = new ClientResources<ClientFile>();
            Folders = new ClientResources<ClientFolder>();
            ExchangeStores = new ClientResources<ClientExchangeStore>();
            SQLDatabases = new ClientResources<ClientSQLDatabase>();
            Systemstates = new ClientResources<ClientSystemstate>();
            ExchangeVssStores = new ArrayList();
            MAPIResources = new ClientMAPIResources();
            MappedDrives = new List<MapDriveInfo>();
            TotalSize = -1;
            TotalFiles = -1;
            LocalBackupLocation = string.Empty;
            PreScript = string.Empty;
            PostScript = string.Empty;
        }

        public string ID { get; private set; }

        public string TaskName { get; set; }

        public string TaskDescription { get; set; }

        public bool Active { get; set; }

        public bool IsShutDownComputerChecked { get; set; }

        /// <summary>
        /// Set on a task that the service has not saved yet.
        /// </summary>
        public bool IsNewTask { get; set; }

        /// <summary>
        /// Set while the task is open in an editor.
        /// </summary>
        public bool Editing { get; set; }

        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Days that old versions are kept; 0 keeps them all.
        /// </summary>
        public int RetentionValue { get; set; }

        public BaseScheduler RealScheduler { get; set; }

        public DataFilterType FilterType { get; set; }

        public List<FilterItem> ExceptFilesFilter { get; private set; }

        public List<FilterItem> OnlyFilesFilter { get; private set; }

        /// <summary>
        /// The filter that FilterType uses (empty for None).
        /// </summary>
        public List<FilterItem> Filter
        {
            get
            {
                switch (FilterType)
                {
                    case DataFilterType.Exclude:
                        return ExceptFilesFilter;
                    case DataFilterType.Include:
                        return OnlyFilesFilter;
                    default:
                        return noFilter;
                }
            }
        }

        public bool ShowHiddenFiles { get; set; }

        public ClientResources<ClientFile> Files { get; private set; }

        public ClientResources<ClientFolder> Folders { get; private set; }

        public ClientResources<ClientExchangeStore> ExchangeStores { get; private set; }

        /// <summary>
        /// The Exchange stores taken through VSS (ClientExchangeVssStore); null on a task stored without them.
        /// </summary>
        public ArrayList ExchangeVssStores { get; set; }

        public ClientResources<ClientSQLDatabase> SQLDatabases { get; private set; }

        public ClientResources<ClientSystemstate> Systemstates { get; private set; }

        public ClientMAPIResources MAPIResources { get; private set; }

        /// <summary>
        /// Network drives that the task's paths need mapped.
        /// </summary>
        public List<MapDriveInfo> MappedDrives { get; private set; }

        /// <summary>
        /// Size in bytes of what the task takes; negative while unknown.
        /// </summary>
        public long TotalSize
        {
            get { return totalSize; }
            set
            {
                bool known = value >= 0 && value != totalSize;
                totalSize = value;
                FolderCountedHandler handler = OnTaskSizeKnown;
                if (known && handler != null)
                {
                    handler(this);
                }
            }
        }

        /// <summary>
        /// Number of files the task takes; negative while unknown.
        /// </summary>
        public long TotalFiles { get; set; }

        /// <summary>
        /// Size and number of files found by a count still going on.
        /// </summary>
        public long InProcessTotalSize { get; set; }

        public long InProcessTotalFiles
        {
            get { return inProcessTotalFiles; }
            set
            {
                inProcessTotalFiles = value;
                FolderCountedHandler handler = OnFolderCounted;
                if (handler != null)
                {
                    handler(this);
                }
            }
        }

        /// <summary>
        /// Set once the user was warned that the task does not fit in the account's quota.
        /// </summary>
        public bool WarningShown { get; set; }

        public delegate void FolderCountedHandler(ScheduleTask task);

        /// <summary>
        /// Raised when TotalSize gets a new known (non-negative) value. Not kept with the task.
        /// </summary>
        [field: NonSerialized]
        public event FolderCountedHandler OnTaskSizeKnown;

        /// <summary>
        /// Raised when a count in progress reports its number of files. Not kept with the task.
        /// </summary>
        [field: NonSerialized]
        public event FolderCountedHandler OnFolderCounted;

        /// <summary>
        /// Set when the task backs up to LocalBackupLocation instead of the server.
        /// </summary>
        public bool LocalBackupActive { get; set; }

        public string LocalBackupLocation { get; set; }

        public bool CompressionEnabled { get; set; }

        public ForceFullBackupType ForceFullBackupMethod { get; set; }

        public bool ExchangeTruncateLogs { get; set; }

        public bool VSSEnabled { get; set; }

        public string PreScript { get; set; }

        public string PostScript { get; set; }

        /// <summary>
        /// Whether the backup goes on when the pre-script fails.
        /// </summary>
        public bool ContinueExecuting { get; set; }

        /// <summary>
        /// The next scheduled run after now; DateTime.MaxValue when there is none.
        /// </summary>
        public DateTime NextStart()
        {
            return RealScheduler.GetNextStart(DateTime.Now);
        }

        public bool HasResources()
        {
            return Files.Count > 0 || Folders.Count > 0 || ExchangeStores.Count > 0
                || (ExchangeVssStores != null && ExchangeVssStores.Count > 0) || SQLDatabases.Count > 0
                || Systemstates.Count > 0 || MAPIResources.Count > 0;
        }

        public override bool Equals(object obj)
        {
            ScheduleTask other = obj as ScheduleTask;
            return other != null && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
