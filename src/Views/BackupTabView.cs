using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Forms.Configuration;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views
{
    /// <summary>
    /// The dialog that edits the task in the controller's ScheduleTaskStateData: one tab per task
    /// view of the build. OK keeps each view's edits in the task and saves it with the service.
    /// </summary>
    public class BackupTabView : Form
    {
        // View name, title key, and the method that keeps the view's edits in the task.
        private static readonly string[,] pages =
        {
            { "task", "MANAGETASK_VIEW", "SaveEditTaskInformation" },
            { "task-data", "MANAGETASKS_DATAVIEW", "SaveDataInformation" },
            { "schedule-filter", "MANAGETASKS_FILTERVIEW", "SaveFilterTask" },
            { "schedule-task", "MANAGETASKS_SCHEDULEVIEW", null }
        };

        private readonly Dictionary<TabPage, string> saveMethods = new Dictionary<TabPage, string>();
        private readonly TabControl tabs = new TabControl();
        private readonly CheckBox startNow = new CheckBox();
        private readonly ITasksManager tasksManager;
        private readonly ScheduleTask task;
        private readonly string oldTaskName;
        private TabPage activePage;

        public BackupTabView()
        {
            ScheduleTaskStateData data = (ScheduleTaskStateData)Controller.State.Data;
            task = data.Task;
            oldTaskName = data.OldTaskName ?? task.TaskName;
            tasksManager = FactoryManager.Instance.RemoteObjectsFactory.TasksManager;

            Text = ResourceStrings.GetString("MANAGETASK_VIEW") + ": " + task.TaskName;
            ClientSize = new System.Drawing.Size(800, 440);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            tabs.Dock = DockStyle.Fill;
            for (int i = 0; i < pages.GetLength(0); i++)
            {
                Type type = typeof(BackupTabView).Assembly.GetType(UserInterfaceConfiguration.GetView(pages[i, 0]).TypeName);
                if (type == null)
                {
                    continue;
                }
                Control view = (Control)Activator.CreateInstance(type);
                view.Dock = DockStyle.Fill;
                TabPage page = new TabPage(ResourceStrings.GetString(pages[i, 1]));
                page.Controls.Add(view);
                saveMethods[page] = pages[i, 2];
                tabs.TabPages.Add(page);
            }
            tabs.Selecting += Tabs_Selecting;

            Button ok = new Button { Text = ResourceStrings.GetString("BTNOK"), DialogResult = DialogResult.None, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            Button cancel = new Button { Text = ResourceStrings.GetString("CANCELBUTTON"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            startNow.Text = ResourceStrings.GetString("STARTBACKUPDLG_RUNNOW");
            startNow.AutoSize = true;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.AddRange(new Control[] { startNow, ok, cancel });
            startNow.Location = new System.Drawing.Point(10, 10);
            cancel.Location = new System.Drawing.Point(buttons.Width - cancel.Width - 10, 8);
            ok.Location = new System.Drawing.Point(cancel.Left - ok.Width - 8, 8);
            ok.Click += Ok_Click;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(tabs);
            Controls.Add(buttons);

            tasksManager.TasksSaved += TasksManager_TasksSaved;
            tasksManager.TaskCounting += TasksManager_TaskCounting;
        }

        /// <summary>
        /// Raised with the edited task when the service saved new counts for it.
        /// </summary>
        public event EventHandler<TaskUpdatedEventArgs> TaskUpdated;

        /// <summary>
        /// The service's counting progress of a task's files.
        /// </summary>
        public event EventHandler<TaskCountingArgs> TaskCounting;

        /// <summary>
        /// Set when the task was saved with "start the backup now" checked.
        /// </summary>
        public bool StartImmediately { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Activate(tabs.SelectedTab);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            tasksManager.TasksSaved -= TasksManager_TasksSaved;
            tasksManager.TaskCounting -= TasksManager_TaskCounting;
            if (activePage != null && DialogResult != DialogResult.OK)
            {
                View(activePage).Deactivated();
            }
            base.OnFormClosed(e);
        }

        private static IView View(TabPage page)
        {
            return (IView)page.Controls[0];
        }

        private void Activate(TabPage page)
        {
            if (page != null && View(page).CanActivate(true))
            {
                View(page).BeforeActivate();
                View(page).Activated();
                activePage = page;
            }
        }

        /// <summary>
        /// Keeps the active view's edits in the task and deactivates it; false when the view
        /// refuses its input.
        /// </summary>
        private bool KeepActive()
        {
            if (activePage == null)
            {
                return true;
            }
            Control view = activePage.Controls[0];
            string save = saveMethods[activePage];
            if (save == null)
            {
                ((ScheduleTaskView)view).SaveTaskWhenDeactivate = true;
            }
            else
            {
                view.GetType().GetMethod(save, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(view, null);
            }
            if (!((IView)view).CanDeactivate(true))
            {
                return false;
            }
            ((IView)view).Deactivated();
            activePage = null;
            return true;
        }

        private void Tabs_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (!KeepActive())
            {
                e.Cancel = true;
                return;
            }
            Activate(e.TabPage);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (!KeepActive())
            {
                return;
            }
            task.Editing = false;
            tasksManager.AddOrUpdateTask(task, task.IsNewTask ? string.Empty : oldTaskName);
            StartImmediately = startNow.Checked;
            DialogResult = DialogResult.OK;
        }

        private void TasksManager_TasksSaved()
        {
            ScheduleTask saved = tasksManager.GetTaskByName(oldTaskName);
            if (saved != null && saved.Equals(task) && (saved.TotalSize != task.TotalSize || saved.TotalFiles != task.TotalFiles))
            {
                task.TotalSize = saved.TotalSize;
                task.TotalFiles = saved.TotalFiles;
                EventHandler<TaskUpdatedEventArgs> handler = TaskUpdated;
                if (handler != null)
                {
                    handler(this, new TaskUpdatedEventArgs(task));
                }
            }
        }

        private void TasksManager_TaskCounting(string taskName, long size, long filesCount)
        {
            EventHandler<TaskCountingArgs> handler = TaskCounting;
            if (handler != null)
            {
                handler(this, new TaskCountingArgs(taskName, size, filesCount));
            }
        }
    }
}
